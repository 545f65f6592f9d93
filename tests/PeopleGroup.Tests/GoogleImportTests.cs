/*
 * Drives the Gmail import screens through the Phone helper against a local GoogleServer that holds
 * the accounts in accounts.xml. The server is started once, on a background thread, when the class
 * first needs Address. Each test's constructor points GoogleApi at that server, starts the phone
 * with a fresh data file, opens the gmail page and types the e-mail address. The tests then sign
 * in and use WaitFor to pump UI work while the server answers, before checking the screen, the
 * output and the view-model.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Phone;
using PeopleGroup.ViewMode;
using Xunit;

namespace PeopleGroup.Tests
{
    /// <summary>The Google import through InputGmail, against the stand-in Google server on a free loopback port.</summary>
    public class GoogleImportTests
    {
        /// <summary>
        /// As a static initializer this runs once, so every test in the class shares one server and
        /// one port.
        /// </summary>
        static readonly string Address = StartServer();
        readonly GroupViewMode gvm = GroupViewMode.CreateInstance();

        static string StartServer()
        {
            // Port 0 makes the OS pick a free port, which is read and then released so the server
            // can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new GoogleServer.GoogleServer(address, Path.Combine(AppContext.BaseDirectory, "accounts.xml"));
            // A background thread does not keep the test process alive after the run ends.
            new Thread(server.Run) { IsBackground = true }.Start();
            return address;
        }

        public GoogleImportTests()
        {
            // This must be set before Phone.Start so the app's requests reach the local server.
            GoogleApi.GoogleApi.Server = Address;
            Phone.Start();
            Phone.Tap("app bar gmail");
            Phone.Type("TextBox EmailText", "ann@example.com");
        }

        void SignIn(string password)
        {
            Phone.Type("PasswordBox PassText", password);
            Phone.Tap("Button: sign in");
        }

        [Fact]
        public void AWrongPasswordShowsItsMessageAndTheFormAgain()
        {
            SignIn("wrong");
            // The sign-in button showing again means the verify call has come back refused.
            Phone.WaitFor(() => Phone.Screen.Contains("Button: sign in"));
            Assert.Contains("MessageBox: Verify failed, please check the email address and password.", Phone.Output.ToString());
        }

        [Fact]
        public void ImportGroupsAddsThemWithTheirContactsAndReturnsHome()
        {
            SignIn("secret");
            Phone.WaitFor(() => Phone.Screen.Contains("Button: import groups"));
            Phone.Tap("Button: import groups");
            Phone.WaitFor(() => Phone.Page == "MainPage");
            // The three groups that exist before the import come first, followed by the groups the
            // import added.
            Assert.Equal(new[] { "Family", "Friends", "Works", "My Contacts", "Table Tennis Club Me", "other" }, gvm.GroupList.Select(g => g.Name));
            Assert.Equal(new[] { "Bob Stone", "Eve Black" }, gvm.getGroup("My Contacts").Peoples.Select(p => p.Name));
            Assert.Equal(new[] { "Carol White", "Dan Brown" }, gvm.getGroup("Table Tennis Club Me").Peoples.Select(p => p.Name));
            Assert.Equal(new[] { "Fay Green", "Gus Grey" }, gvm.getGroup("other").Peoples.Select(p => p.Name));
            // Each getGroupPhone result ends in ';', so joining three groups checks all their
            // numbers in one comparison.
            Assert.Equal("555-0101;555-0102;555-0104;", gvm.getGroupPhone("Friends") + gvm.getGroupPhone("Table Tennis Club Me") + gvm.getGroupPhone("other"));
            Assert.Contains("Button: Table Tennis Club Me", Phone.Screen);
        }

        [Fact]
        public void ListContactsTickSomeAndCopyThemIntoAGroup()
        {
            SignIn("secret");
            Phone.WaitFor(() => Phone.Screen.Contains("Button: list contacts"));
            Phone.Tap("Button: list contacts");
            // Six ListBoxItem lines means the contact list from the server has fully arrived.
            Phone.WaitFor(() => Phone.Screen.Count(l => l.StartsWith("ListBoxItem")) == 6);
            Assert.Equal(new[] { "TextBlock: Gus Grey", "TextBlock: 555-0104" }, Phone.Screen.SkipWhile(l => l != "TextBlock: Gus Grey").Take(2));
            Device.Tap(Phone.Find("ListBoxItem", 5));
            Device.Tap(Phone.Find("ListBoxItem", 0));
            // The queued answer "3" picks the third group in the chooser, which is Works, as the
            // next assertion checks.
            Phone.Tap("Button: copy to a group", "3");
            Assert.Contains("MessageBox: The contacts has been imported successfully.", Phone.Output.ToString());
            Assert.Equal(new[] { "Bob Stone", "Gus Grey" }, gvm.getGroup("Works").Peoples.Select(p => p.Name));
            Phone.Tap("app bar home");
            Assert.Contains("TextBlock Phone_Num: 2", Phone.Screen);
        }
    }
}
