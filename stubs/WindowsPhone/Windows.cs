// Stands in for the phone: the System.Windows part of Silverlight for Windows Phone that the app uses.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None, OK, Cancel }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class DependencyObject
    {
        public Dispatcher Dispatcher => Dispatcher.Current;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    /// <summary>An element of the tree: its name, parent, inherited DataContext and bindings.</summary>
    public class FrameworkElement : UIElement
    {
        object dataContext;
        bool hasDataContext;
        List<(PropertyInfo Property, Binding Binding)> bindings;
        INotifyPropertyChanged source;
        internal Dictionary<string, object> Names;

        public string Name { get; set; }
        public object Tag { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set { dataContext = value; hasDataContext = true; Refresh(); }
        }

        public object FindName(string name)
        {
            return Names != null && Names.TryGetValue(name, out var found) ? found : null;
        }

        internal virtual IEnumerable<FrameworkElement> Kids => Enumerable.Empty<FrameworkElement>();

        internal void Bind(PropertyInfo property, Binding binding)
        {
            (bindings ??= new List<(PropertyInfo, Binding)>()).Add((property, binding));
            Update();
        }

        /// <summary>Applies the bindings again, here and below, after a DataContext changed.</summary>
        internal void Refresh()
        {
            if (bindings != null) Update();
            foreach (var kid in Kids.ToList()) kid.Refresh();
        }

        void Update()
        {
            var context = DataContext;
            if (!ReferenceEquals(source, context))
            {
                if (source != null) source.PropertyChanged -= SourceChanged;
                source = context as INotifyPropertyChanged;
                if (source != null) source.PropertyChanged += SourceChanged;
            }
            if (context == null) return;
            foreach (var (property, binding) in bindings) property.SetValue(this, binding.Read(context, property.PropertyType));
        }

        /// <summary>
        /// Any PropertyChanged, whatever its property name, reapplies every binding of the element,
        /// while Silverlight updates only the bindings on the changed path.
        /// </summary>
        void SourceChanged(object sender, PropertyChangedEventArgs e) => Update();

        /// <summary>The user changed a property: a TwoWay binding writes it back to its source.</summary>
        internal void WriteBack(string property)
        {
            // Write-back happens only when something calls this. Silverlight's TwoWay bindings
            // push a change to the source by themselves, such as a TextBox's text on losing focus.
            var context = DataContext;
            foreach (var (target, binding) in bindings ?? new List<(PropertyInfo, Binding)>())
                if (target.Name == property && binding.TwoWay && context != null)
                    context.GetType().GetProperty(binding.Path).SetValue(context, target.GetValue(this));
        }
    }

    public class DataTemplate
    {
        internal XElement Xaml;
        internal object Component;

        internal FrameworkElement Load(FrameworkElement parent) => (FrameworkElement)XamlReader.Build(Xaml, null, Component, parent, null);
    }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal bool RaiseUnhandled(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>Reads the XAML embedded at "/Assembly;component/path" and builds it onto component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var text = resourceLocator.OriginalString;
            int at = text.IndexOf(";component/");
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == text.Substring(1, at - 1));
            var names = component is FrameworkElement element ? element.Names ??= new Dictionary<string, object>() : null;
            XamlReader.Build(XamlReader.Read(assembly, text.Substring(at + 11)), component, component, null, names);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Device.Output.WriteLine("MessageBox: " + (caption == "" ? "" : caption + ": ") + messageBoxText);
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            return Device.Ask("ok or cancel")?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>{Binding Path, Mode=TwoWay, Converter={StaticResource key}} as XAML writes it.</summary>
    public class Binding
    {
        public string Path { get; set; } = "";
        public bool TwoWay { get; set; }
        public IValueConverter Converter { get; set; }

        internal object Read(object context, Type targetType)
        {
            var value = Path == "" ? context : context.GetType().GetProperty(Path)?.GetValue(context);
            // There is no ConverterParameter, so the parameter is always null.
            if (Converter != null) value = Converter.Convert(value, targetType, null, CultureInfo.CurrentCulture);
            return targetType == typeof(string) ? value?.ToString() : value;
        }
    }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        /// <summary>
        /// Gives the parent that the stub sets, with no template parts in between, while
        /// Silverlight's visual tree holds elements such as ContentPresenter.
        /// </summary>
        public static DependencyObject GetParent(DependencyObject reference) => (reference as FrameworkElement)?.Parent;
    }
}

namespace System.Windows.Threading
{
    /// <summary>One queue for the UI thread: any thread may post, the phone runs it.</summary>
    public class Dispatcher
    {
        /// <summary>
        /// One dispatcher serves the whole process, while Silverlight has one per UI thread.
        /// </summary>
        internal static readonly Dispatcher Current = new Dispatcher();
        readonly System.Collections.Concurrent.ConcurrentQueue<Action> queue = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        /// <summary>
        /// Returns nothing and only queues the work, which runs only when Device runs it.
        /// Silverlight's BeginInvoke returns a DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) => queue.Enqueue(a);

        internal bool Pending => !queue.IsEmpty;

        /// <summary>Drops work that an app before this launch left queued.</summary>
        internal void Clear() => queue.Clear();

        /// <summary>Runs what is queued, and what that queues, until nothing is left.</summary>
        internal bool RunAll()
        {
            bool ran = false;
            while (!Device.Closed && queue.TryDequeue(out var a)) { Device.Guard(a); ran = true; }
            return ran;
        }
    }
}
