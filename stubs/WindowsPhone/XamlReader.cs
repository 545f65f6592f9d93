// Stands in for the phone: the XAML reader that Application.LoadComponent and DataTemplate use.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    internal static class XamlReader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static XElement Read(Assembly assembly, string path)
        {
            using var stream = assembly.GetManifestResourceStream(path.TrimStart('/')) ?? throw new XamlParseException("no XAML at " + path);
            return XElement.Load(stream);
        }

        static Type TypeOf(XElement e)
        {
            var ns = e.Name.NamespaceName;
            // Elements in the default namespace are looked up only in System.Windows.Controls and
            // System.Windows, whatever the namespace URI. Elements that the platform maps
            // elsewhere, such as Rectangle in System.Windows.Shapes, therefore fail here with
            // "unknown element".
            var spaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : new[] { "System.Windows.Controls", "System.Windows" };
            foreach (var space in spaces)
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    if (assembly.GetType(space + "." + e.Name.LocalName) is Type t) return t;
            throw new XamlParseException("unknown element " + e.Name.LocalName);
        }

        internal static object Create(Type type) => Activator.CreateInstance(type, Any | BindingFlags.DoNotWrapExceptions, null, null, null);

        /// <summary>Builds element e (onto target, when given); events go to the component's methods.</summary>
        internal static object Build(XElement e, object target, object component, FrameworkElement parent, Dictionary<string, object> names)
        {
            var o = target ?? Create(TypeOf(e));
            if (o is DataTemplate template)
            {
                template.Xaml = e.Elements().First();
                template.Component = component;
                return template;
            }
            var element = o as FrameworkElement;
            if (element != null && parent != null) element.Parent = parent;
            foreach (var a in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = a.Name.LocalName, text = a.Value;
                if (a.Name.Namespace == X)
                {
                    if (name == "Name" && element != null)
                    {
                        element.Name = text;
                        if (names != null) names[text] = o;
                    }
                    continue;
                }
                // Attributes with a dot, such as the attached property Grid.Row, are dropped in
                // this stub, whereas the platform's XAML reader applies them to the element.
                if (name.Contains('.')) continue;
                var ev = o.GetType().GetEvent(name);
                if (ev != null)
                {
                    var handler = component.GetType().GetMethod(text, Any) ?? throw new XamlParseException(component.GetType().Name + " has no handler " + text);
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                    continue;
                }
                var property = o.GetType().GetProperty(name);
                // An attribute that names no writable property is skipped without error in this
                // stub, whereas the platform's reader throws a XamlParseException for an unknown
                // attribute.
                if (property == null || !property.CanWrite) continue;
                if (text.StartsWith("{Binding")) element.Bind(property, ReadBinding(text, element));
                else property.SetValue(o, text.StartsWith("{StaticResource") ? Resource(text, element) : FromText(text, property.PropertyType));
            }
            foreach (var child in e.Elements())
            {
                var local = child.Name.LocalName;
                int dot = local.IndexOf('.');
                if (dot < 0)
                {
                    AddChild(o, Build(child, null, component, element, names));
                    continue;
                }
                var property = o.GetType().GetProperty(local.Substring(dot + 1));
                if (property == null) continue;
                foreach (var item in child.Elements())
                {
                    var value = Build(item, null, component, element, names);
                    var current = property.GetValue(o);
                    if (current is ResourceDictionary resources) resources[item.Attribute(X + "Key").Value] = value;
                    else if (current is IList list) list.Add(value);
                    else property.SetValue(o, value);
                }
            }
            return o;
        }

        static void AddChild(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case ContentControl control: control.Content = child; break;
                case ApplicationBar bar: (child is ApplicationBarMenuItem ? bar.MenuItems : bar.Buttons).Add(child); break;
                default: throw new XamlParseException(parent.GetType().Name + " takes no " + child.GetType().Name);
            }
        }

        static object Resource(string text, FrameworkElement from)
        {
            var key = text.Substring(text.IndexOf(' ')).TrimEnd('}').Trim();
            for (var e = from; e != null; e = e.Parent)
                if (e.Resources.TryGetValue(key, out var found)) return found;
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new XamlParseException("no resource " + key);
        }

        static Binding ReadBinding(string text, FrameworkElement element)
        {
            var binding = new Binding();
            foreach (var part in text.Substring(8, text.Length - 9).Split(',').Select(p => p.Trim()).Where(p => p != ""))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) binding.Path = part;
                else if (part.StartsWith("Path")) binding.Path = part.Substring(eq + 1).Trim();
                else if (part.StartsWith("Mode")) binding.TwoWay = part.EndsWith("TwoWay");
                else if (part.StartsWith("Converter")) binding.Converter = (IValueConverter)Resource(part.Substring(eq + 1).Trim(), element);
            }
            return binding;
        }

        static object FromText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            if (type == typeof(object)) return text;
            if (type == typeof(Thickness))
            {
                var d = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return d.Length == 4 ? new Thickness(d[0], d[1], d[2], d[3]) : d.Length == 2 ? new Thickness(d[0], d[1], d[0], d[1]) : new Thickness(d[0], d[0], d[0], d[0]);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
