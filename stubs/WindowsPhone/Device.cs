// Stands in for the phone itself: runs the app's UI thread, shows the current page on the console as
// numbered lines and takes `tap N`, `type N text`, `back` and `suspend`. Tests drive the same calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public static class Device
    {
        static BlockingCollection<string> lines = new BlockingCollection<string>();
        static bool console;

        public static TextWriter Output { get; set; } = Console.Out;
        public static bool Closed { get; private set; }

        /// <summary>Queues an answer for the next message box, chooser or picker.</summary>
        public static void Answer(string line) => lines.Add(line);

        internal static string NextLine() => lines.TryTake(out var line, console ? -1 : 0) ? line : null;

        internal static string Ask(string prompt)
        {
            Output.Write(prompt + "> ");
            var line = NextLine();
            return string.IsNullOrEmpty(line) ? null : line;
        }

        /// <summary>Runs a piece of the app; an exception that reaches the phone ends the app unless handled.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception ex)
            {
                if (Application.Current.RaiseUnhandled(ex)) return;
                Closed = true;
                Output.WriteLine("The app has closed: " + ex.Message);
                if (!console) throw;
            }
        }

        /// <summary>Starts the app that Application.Current holds: Launching, as from the Start screen.</summary>
        public static void Launch()
        {
            Closed = false;
            lines = new BlockingCollection<string>();
            Dispatcher.Current.Clear();
            Guard(() => PhoneApplicationService.Current.Launch());
        }

        /// <summary>Runs the UI thread's queued work until none is left.</summary>
        public static void Run() => Dispatcher.Current.RunAll();

        public static PhoneApplicationPage Page => ((Application.Current?.RootVisual as PhoneApplicationFrame)?.Content) as PhoneApplicationPage;

        /// <summary>The current page as the console shows it: one line per element that shows text or takes input.</summary>
        public static List<string> Screen() => Targets().Select(t => t.Line).ToList();

        static List<(object Target, string Line)> Targets()
        {
            var found = new List<(object, string)>();
            var page = Page;
            if (page == null) return found;
            Walk(page.Content as FrameworkElement, 0, found);
            if (page.ApplicationBar != null && page.ApplicationBar.IsVisible)
                foreach (var item in page.ApplicationBar.Buttons.Cast<object>().Concat(page.ApplicationBar.MenuItems.Cast<object>()))
                    found.Add((item, (item is ApplicationBarMenuItem m ? "menu " + m.Text : "app bar " + ((ApplicationBarIconButton)item).Text)));
            for (int i = 0; i < found.Count; i++) found[i] = (found[i].Item1, $"{i + 1,2} {found[i].Item2}");
            return found;
        }

        static void Walk(FrameworkElement e, int depth, List<(object, string)> found)
        {
            if (e == null || e.Visibility == Visibility.Collapsed) return;
            string shown = e switch
            {
                TextBlock t => t.Text,
                TextBox t => t.Text,
                PasswordBox p => new string('*', p.Password.Length),
                AutoCompleteBox a => a.Text,
                CheckBox c => c.IsChecked == true ? "[x]" : "[ ]",
                ButtonBase b => b.Content?.ToString(),
                ListBoxItem r => (e.Parent as ItemsControl).IsSelected(r.DataContext) ? "(selected)" : "",
                _ => null,
            };
            if (shown != null)
                found.Add((e, new string(' ', 2 * depth) + e.GetType().Name + (string.IsNullOrEmpty(e.Name) ? "" : " " + e.Name) + ": " + shown));
            foreach (var kid in e.Kids) Walk(kid, e is ListBoxItem ? depth + 1 : depth, found);
        }

        static object Target(int n)
        {
            var targets = Targets();
            if (n < 1 || n > targets.Count) throw new ArgumentException("no element " + n);
            return targets[n - 1].Target;
        }

        /// <summary>Taps element n: a button, link, checkbox, list row, app bar button or menu item.</summary>
        public static void Tap(int n)
        {
            var target = Target(n);
            Guard(() =>
            {
                switch (target)
                {
                    case CheckBox c:
                        c.IsChecked = c.IsChecked != true;
                        c.WriteBack(nameof(CheckBox.IsChecked));
                        c.RaiseClick();
                        break;
                    case ButtonBase b: b.RaiseClick(); break;
                    case ListBoxItem r: (r.Parent as ListBox)?.Select(r.DataContext); break;
                    case ApplicationBarIconButton b: b.RaiseClick(); break;
                    case ApplicationBarMenuItem m: m.RaiseClick(); break;
                }
            });
            Run();
        }

        /// <summary>Types text into element n: a TextBox, PasswordBox or AutoCompleteBox.</summary>
        public static void Type(int n, string text)
        {
            var target = Target(n);
            if (!(target is TextBox || target is PasswordBox || target is AutoCompleteBox)) throw new ArgumentException("element " + n + " takes no text");
            Guard(() =>
            {
                switch (target)
                {
                    case TextBox t: t.Text = text; break;
                    case PasswordBox p: p.Password = text; break;
                    case AutoCompleteBox a: a.Text = text; break;
                }
            });
            Run();
        }

        /// <summary>The Back key: the page below, or, on the first page, the app closes.</summary>
        public static void Back()
        {
            if (Page?.NavigationService?.CanGoBack == true) Page.NavigationService.GoBack();
            else Close();
            Run();
        }

        /// <summary>Start and back again: Deactivated, then Activated.</summary>
        public static void Suspend()
        {
            Guard(() => PhoneApplicationService.Current.Deactivate());
            Guard(() => PhoneApplicationService.Current.Activate());
            Run();
        }

        public static void Close()
        {
            if (!Closed) Guard(() => PhoneApplicationService.Current.Close());
            Closed = true;
        }

        /// <summary>The console: prints the page after the queued work is done, then reads the next input line.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Output = output;
            console = true;
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            bool dirty = true;
            while (!Closed)
            {
                if (Dispatcher.Current.RunAll()) { dirty = true; continue; }
                if (dirty)
                {
                    Thread.Sleep(50);
                    if (Dispatcher.Current.Pending) continue;
                    Output.WriteLine("---- " + Page?.GetType().Name);
                    foreach (var line in Screen()) Output.WriteLine(line);
                    Output.Write("> ");
                    dirty = false;
                }
                if (lines.TryTake(out var typed, 50)) { Do(typed.Trim()); dirty = true; }
                else if (lines.IsCompleted) Close();
            }
        }

        static void Do(string line)
        {
            var words = line.Split(new[] { ' ' }, 3);
            try
            {
                switch (words[0])
                {
                    case "tap": Tap(int.Parse(words[1])); break;
                    case "type": Type(int.Parse(words[1]), words.Length > 2 ? words[2] : ""); break;
                    case "back": Back(); break;
                    case "suspend": Suspend(); break;
                    case "": break;
                    default: Output.WriteLine("tap N | type N text | back | suspend"); break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
            {
                Output.WriteLine(ex.Message);
            }
        }
    }
}
