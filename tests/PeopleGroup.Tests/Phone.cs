using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone;
using Xunit;

namespace PeopleGroup.Tests
{
    /// <summary>Starts the app on the stand-in phone as the start command does, and finds screen lines by their text.</summary>
    static class Phone
    {
        public static StringWriter Output;

        public static void Start(bool firstRun = true)
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (firstRun && store.FileExists("Groups.dat")) store.DeleteFile("Groups.dat");
            Device.Output = Output = new StringWriter();
            var app = new App();
            Device.Launch();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            Device.Run();
        }

        public static string Page => Device.Page.GetType().Name;

        /// <summary>The screen lines without their numbers.</summary>
        public static string[] Screen => Device.Screen().Select(l => l.Substring(3).Trim()).ToArray();

        /// <summary>The number of the nth line that starts with text.</summary>
        public static int Find(string text, int nth = 0)
        {
            var found = Screen.Select((line, i) => (line, i + 1)).Where(x => x.line.StartsWith(text)).Select(x => x.Item2).ToList();
            Assert.True(found.Count > nth, "no '" + text + "' on\n" + string.Join("\n", Screen));
            return found[nth];
        }

        public static void Tap(string text, int nth = 0) => Device.Tap(Find(text, nth));

        /// <summary>Runs the UI thread's work until the condition holds, while background threads answer.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Device.Run();
                System.Threading.Thread.Sleep(20);
            }
            Device.Run();
            Assert.True(condition(), "timed out on\n" + string.Join("\n", Screen));
        }

        public static void Type(string text, string typed) => Device.Type(Find(text), typed);

        /// <summary>Queues the answers, then taps.</summary>
        public static void Tap(string text, params string[] answers)
        {
            foreach (var answer in answers) Device.Answer(answer);
            Tap(text);
        }
    }
}
