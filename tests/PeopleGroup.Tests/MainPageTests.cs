using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Advertising.Mobile.UI;
using Microsoft.Phone;
using PeopleGroup.Model;
using PeopleGroup.ViewMode;
using Xunit;

namespace PeopleGroup.Tests
{
    /// <summary>What the main page does, through the pages on the stand-in phone.</summary>
    public class MainPageTests
    {
        public MainPageTests() => Phone.Start();

        [Fact]
        public void LaunchListsTheFirstRunGroupsWithCountsAndTheAdSlot()
        {
            Assert.Equal("MainPage", Phone.Page);
            Assert.Equal(new[] { "Button: Family", "Button: Friends", "Button: Works" }, Phone.Screen.Where(l => l.StartsWith("Button")));
            // Each group shows two counts, email and phone, so the three first-run groups give six
            // zeros.
            Assert.Equal(6, Phone.Screen.Count(l => l.EndsWith("_Num: 0")));
            Assert.Contains("app bar About", Phone.Screen);
            // The ad panel holds exactly one ad control.
            Assert.IsType<AdControl>(((Grid)Device.Page.FindName("abPanel")).Children.Single());
            // A save cut short leaves Groups.dat empty: the next launch lists no group instead of failing.
            IsolatedStorageFile.GetUserStoreForApplication().CreateFile("Groups.dat").Dispose();
            Phone.Start(firstRun: false);
            Assert.Equal("MainPage", Phone.Page);
            Assert.DoesNotContain(Phone.Screen, l => l.StartsWith("Button"));
        }

        [Fact]
        public void AddGroupGivesItsMessagesThenAdds()
        {
            // In order: empty, one over the 20-character limit, a duplicate, and a name with
            // spaces around it.
            foreach (var name in new[] { "", new string('x', 21), "Works", "  Club  " })
            {
                Phone.Tap("app bar add");
                Assert.Equal("AddGroup", Phone.Page);
                Phone.Type("TextBox textBoxGtoupName", name);
                Phone.Tap("app bar save");
            }
            Assert.Contains("Group Name Don't is Empty!", Phone.Output.ToString());
            Assert.Contains("limited within 20 characters", Phone.Output.ToString());
            Assert.Contains("Group Name Is ave", Phone.Output.ToString());
            Assert.Equal("MainPage", Phone.Page);
            // The spaces are trimmed, and the new group goes last.
            Assert.Equal("Button: Club", Phone.Screen.Where(l => l.StartsWith("Button")).Last());
        }

        [Fact]
        public void RemoveGroupOnlyAfterOk()
        {
            // Selects the second row, Friends.
            Device.Tap(Phone.Find("ListBoxItem", 1));
            Phone.Tap("app bar delete", "cancel");
            Assert.Contains("Button: Friends", Phone.Screen);
            Phone.Tap("app bar delete", "ok");
            Assert.Contains("Remove Group: Are you Remove this Group?", Phone.Output.ToString());
            Assert.DoesNotContain("Button: Friends", Phone.Screen);
        }

        [Fact]
        public void SmsAndEmailTheWholeGroup()
        {
            var gvm = GroupViewMode.CreateInstance();
            gvm.addPeople("Family", new People { Name = "Amy", Email = "amy@x.org", Phone = "555" });
            gvm.addPeople("Family", new People { Name = "Bob", Email = "bob@x.org", Phone = "666" });
            // A single space counts as no email and no phone.
            gvm.addPeople("Works", new People { Name = "Cy", Email = " ", Phone = " " });
            Phone.Tap("Button SmsSend: Family");
            Phone.Tap("Button EmailSend: Family");
            Assert.Contains("SmsComposeTask To: 555;666;", Phone.Output.ToString());
            Assert.Contains("EmailComposeTask To: amy@x.org;bob@x.org;", Phone.Output.ToString());
            Phone.Tap("Button SmsSend: Works");
            Phone.Tap("Button EmailSend: Works");
            Assert.Contains("MessageBox: no phone number.", Phone.Output.ToString());
            Assert.Contains("MessageBox: no email address.", Phone.Output.ToString());
        }

        [Fact]
        public void AboutMailsSupportOpensTheSiteAndMailsTheAuthor()
        {
            Phone.Tap("app bar About");
            Phone.Tap("HyperlinkButton: mail support");
            Phone.Tap("HyperlinkButton: web site");
            Phone.Tap("HyperlinkButton: mail the author");
            Assert.Contains("EmailComposeTask To: support@vendor.example", Phone.Output.ToString());
            Assert.Contains("WebBrowserTask URL: http://www.vendor.example", Phone.Output.ToString());
            Assert.Contains("EmailComposeTask To: author@mail.example", Phone.Output.ToString());
        }

        [Fact]
        public void BuyOpensTheMarketplaceOnlyAfterOk()
        {
            // Cancel opens nothing.
            Phone.Tap("menu buy", "cancel");
            Assert.DoesNotContain("MarketplaceDetailTask", Phone.Output.ToString());
            Phone.Tap("menu buy", "ok");
            Assert.Contains("MarketplaceDetailTask", Phone.Output.ToString());
        }

        [Fact]
        public void GroupsAreSavedOnCloseAndOnSuspend()
        {
            Phone.Tap("Button: Family");
            Phone.Tap("app bar home");
            Assert.Equal("MainPage", Phone.Page);
            Device.Tap(Phone.Find("ListBoxItem", 2));
            Phone.Tap("app bar delete", "ok");
            // Three Back presses leave the pages above and close the app, which saves the groups.
            Device.Back();
            Device.Back();
            Device.Back();
            Assert.True(Device.Closed);
            // Relaunch without first-run groups to read what was saved.
            Phone.Start(firstRun: false);
            Assert.DoesNotContain("Button: Works", Phone.Screen);
            Device.Tap(Phone.Find("ListBoxItem", 1));
            Phone.Tap("app bar delete", "ok");
            // Suspending saves as well, without closing.
            Device.Suspend();
            Phone.Start(firstRun: false);
            Assert.Equal(new[] { "Button: Family" }, Phone.Screen.Where(l => l.StartsWith("Button")));
        }
    }
}
