// Stands in for the phone: the Windows Phone SDK and Toolkit types that the app uses (pages and frame,
// app bar and lifecycle, launchers and choosers, marketplace, ads, the picker dialog).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        internal Uri Source;

        /// <summary>
        /// There is no OnNavigatingFrom step here, so a page cannot cancel leaving as it can on the
        /// phone.
        /// </summary>
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        internal void NavigatedTo(NavigationEventArgs e) => OnNavigatedTo(e);
        internal void NavigatedFrom(NavigationEventArgs e) => OnNavigatedFrom(e);
    }

    /// <summary>Holds the pages: Navigate creates the page that the XAML at the path names, GoBack returns to the one below.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        readonly List<PhoneApplicationPage> stack = new List<PhoneApplicationPage>();
        readonly NavigationService service;

        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack => stack.Count > 1;

        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => Open(source));
            return true;
        }

        public void GoBack()
        {
            Dispatcher.BeginInvoke(() =>
            {
                var from = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                Show(from, stack[stack.Count - 1]);
            });
        }

        void Open(Uri source)
        {
            var text = source.OriginalString;
            int q = text.IndexOf('?');
            var assembly = Application.Current.GetType().Assembly;
            PhoneApplicationPage page;
            try
            {
                var type = assembly.GetType(XamlReader.Read(assembly, q < 0 ? text : text.Substring(0, q)).Attribute(XamlReader.X + "Class").Value);
                page = (PhoneApplicationPage)XamlReader.Create(type);
            }
            catch (XamlParseException ex)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, ex));
                throw;
            }
            page.Source = source;
            page.NavigationService = service;
            if (q >= 0)
                foreach (var pair in text.Substring(q + 1).Split('&').Select(p => p.Split(new[] { '=' }, 2)))
                    page.NavigationContext.QueryString[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
            var from = stack.LastOrDefault();
            stack.Add(page);
            Show(from, page);
        }

        void Show(PhoneApplicationPage from, PhoneApplicationPage to)
        {
            var args = new NavigationEventArgs(to, to.Source);
            from?.NavigatedFrom(args);
            Content = to;
            to.NavigatedTo(args);
            Navigated?.Invoke(this, args);
        }
    }

    /// <summary>The Toolkit's AutoCompleteBox: typed Text raises TextChanged.</summary>
    public class AutoCompleteBox : Control
    {
        string text = "";

        public IEnumerable ItemsSource { get; set; }
        public event RoutedEventHandler TextChanged;

        /// <summary>
        /// TextChanged is raised on every set, even when the text is the same, and ItemsSource is
        /// never filtered or populated. The Toolkit raises it only when the text changes.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                TextChanged?.Invoke(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Empty here, since there is no drop-down. The Toolkit's call ends a delayed population
        /// and opens the list.
        /// </summary>
        public void PopulateComplete() { }
    }

    /// <summary>The Toolkit's LongListSelector: ScrollTo makes an item the first row shown.</summary>
    public class LongListSelector : ItemsControl
    {
        public void ScrollTo(object item)
        {
            int index = Rows.FindIndex(r => Equals(r.DataContext, item));
            if (index >= 0) First = index;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        /// <summary>
        /// There is no limit on the count here, while the phone's ApplicationBar allows at most
        /// four icon buttons.
        /// </summary>
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
        public bool IsVisible { get; set; } = true;
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton() { }
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public static class SystemTray
    {
        public static bool IsVisible { get; set; } = true;
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    /// <summary>Raises the app's lifecycle events when the phone starts, leaves, returns to or closes it.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void Launch() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void Activate() => Activated?.Invoke(this, new ActivatedEventArgs());
        internal void Deactivate() => Deactivated?.Invoke(this, new DeactivatedEventArgs());
        internal void Close() => Closing?.Invoke(this, new ClosingEventArgs());
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string To { get; set; }
        /// <summary>
        /// Only writes the task to Device.Output and returns. On the phone the app is left for the
        /// task and Deactivated is raised, which no launcher here does.
        /// </summary>
        public void Show() => Device.Output.WriteLine("SmsComposeTask To: " + To);
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public void Show() => Device.Output.WriteLine("EmailComposeTask To: " + To);
    }

    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
        public void Show() => Device.Output.WriteLine("PhoneCallTask DisplayName: " + DisplayName + ", PhoneNumber: " + PhoneNumber);
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }
        public void Show() => Device.Output.WriteLine("WebBrowserTask URL: " + URL);
    }

    public class MarketplaceDetailTask
    {
        public void Show() => Device.Output.WriteLine("MarketplaceDetailTask: this app's page in the marketplace");
    }

    public class PhoneNumberResult : EventArgs
    {
        public string PhoneNumber { get; internal set; }
    }

    public class EmailResult : EventArgs
    {
        public string Email { get; internal set; }
    }

    /// <summary>The phone's contact chooser: the next input line is the chosen number, an empty one cancels.</summary>
    public class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;
        /// <summary>
        /// Completed runs at once inside Show, with no TaskResult, so a cancel shows only as a null
        /// PhoneNumber. On the phone Completed comes after the app is back, with TaskResult set.
        /// </summary>
        public void Show() => Completed?.Invoke(this, new PhoneNumberResult { PhoneNumber = Device.Ask("PhoneNumberChooserTask: a phone number (empty cancels)") });
    }

    public class EmailAddressChooserTask
    {
        public event EventHandler<EmailResult> Completed;
        public void Show() => Completed?.Invoke(this, new EmailResult { Email = Device.Ask("EmailAddressChooserTask: an e-mail address (empty cancels)") });
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>Plain: there is no marketplace here, and nothing in it answers paid.</summary>
    public class LicenseInformation { }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public enum AdModel { Contextual }

    /// <summary>An empty slot: there is no ad service here, so it shows no ad.</summary>
    public class AdControl : Control
    {
        public AdControl(string applicationId, string adUnitId, AdModel adModel, bool isAutoRefreshEnabled) { }
        public static bool TestMode { get; set; }
    }
}

namespace Phone.Controls
{
    /// <summary>A picker: prints its title and items; the next input line is the number chosen, empty is the Back key.</summary>
    public class PickerBoxDialog
    {
        public IEnumerable ItemSource { get; set; }
        public string Title { get; set; }
        public object SelectedItem { get; set; }
        public event EventHandler Closed;
        public event EventHandler GoBack;

        public void Show()
        {
            var items = (ItemSource ?? new object[0]).Cast<object>().ToList();
            Device.Output.WriteLine(Title);
            for (int i = 0; i < items.Count; i++) Device.Output.WriteLine($"  {i + 1}. {items[i]}");
            if (int.TryParse(Device.Ask("number"), out int n) && n >= 1 && n <= items.Count)
            {
                SelectedItem = items[n - 1];
                Closed?.Invoke(this, EventArgs.Empty);
            }
            else GoBack?.Invoke(this, EventArgs.Empty);
        }
    }
}
