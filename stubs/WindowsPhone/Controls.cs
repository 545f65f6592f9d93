// Stands in for the phone: the System.Windows.Controls and System.Windows.Navigation parts that the app uses.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public enum SelectionMode { Single, Multiple }

    public class Control : FrameworkElement { }

    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value is FrameworkElement element) { element.Parent = this; element.Refresh(); }
            }
        }

        internal override IEnumerable<FrameworkElement> Kids => content is FrameworkElement element ? new[] { element } : Enumerable.Empty<FrameworkElement>();
    }

    public class UserControl : ContentControl { }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Button : ButtonBase { }
    public class HyperlinkButton : ButtonBase { }

    public class CheckBox : ButtonBase
    {
        /// <summary>
        /// Starts as null here, while Silverlight's CheckBox starts unchecked (false).
        /// </summary>
        public bool? IsChecked { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Starts as null here, while Silverlight's TextBlock starts with an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            if (item is FrameworkElement element) { element.Parent = owner; element.Refresh(); }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        internal override IEnumerable<FrameworkElement> Kids => Children.OfType<FrameworkElement>();
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    /// <summary>One row of a list, with its item as DataContext.</summary>
    public class ListBoxItem : ContentControl { }

    /// <summary>A row per item of ItemsSource, built from ItemTemplate, rebuilt when the source changes.</summary>
    public class ItemsControl : Control
    {
        IEnumerable source;
        DataTemplate template;
        internal readonly List<ListBoxItem> Rows = new List<ListBoxItem>();
        internal int First;

        public IEnumerable ItemsSource
        {
            get { return source; }
            set
            {
                if (source is INotifyCollectionChanged old) old.CollectionChanged -= Rebuild;
                source = value;
                First = 0;
                if (value is INotifyCollectionChanged changing) changing.CollectionChanged += Rebuild;
                Rebuild(null, null);
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return template; }
            set { template = value; Rebuild(null, null); }
        }

        internal override IEnumerable<FrameworkElement> Kids => Rows.Skip(First);

        internal virtual bool IsSelected(object item) => false;

        /// <summary>
        /// Every collection change, whatever its kind, throws away and recreates all rows, while
        /// Silverlight updates only the rows the change touches.
        /// </summary>
        void Rebuild(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rows.Clear();
            foreach (var item in source ?? new object[0])
            {
                var row = new ListBoxItem { Parent = this };
                row.DataContext = item;
                row.Content = template != null ? template.Load(row) : new TextBlock { Text = item?.ToString() };
                Rows.Add(row);
            }
            First = Math.Min(First, Math.Max(0, Rows.Count - 1));
        }
    }

    public class ListBox : ItemsControl
    {
        public SelectionMode SelectionMode { get; set; }
        /// <summary>
        /// Setting it raises nothing, because this stub has no SelectionChanged event, which
        /// Silverlight's ListBox raises.
        /// </summary>
        public object SelectedItem { get; set; }
        public IList SelectedItems { get; } = new List<object>();

        internal override bool IsSelected(object item) => SelectionMode == SelectionMode.Single ? Equals(SelectedItem, item) : SelectedItems.Contains(item);

        internal void Select(object item)
        {
            if (SelectionMode == SelectionMode.Single) SelectedItem = item;
            else if (SelectedItems.Contains(item)) SelectedItems.Remove(item);
            else SelectedItems.Add(item);
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri) { Content = content; Uri = uri; }
        public object Content { get; }
        public Uri Uri { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; }
        public Exception Exception { get; }
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool CanGoBack => frame.CanGoBack;
        public bool Navigate(Uri source) => frame.Navigate(source);
        public void GoBack() => frame.GoBack();
    }
}
