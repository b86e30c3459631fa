// Stands in for the Windows Phone 8 platform: the run-time XAML reader behind Application.LoadComponent,
// and the logical tree the frame and the stand-in phone walk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string XAML_NS = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DEFAULT_NAMESPACES = { "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Shapes" };
        private static readonly string[] CONTENT_PROPERTIES = { "Children", "Items", "Buttons", "Content" };

        // The .xaml embedded in the assembly under its file name, the last part of the uri.
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            string name = uri.OriginalString.Substring(uri.OriginalString.LastIndexOf('/') + 1);
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null) throw new InvalidOperationException("no page " + uri.OriginalString);
                return XDocument.Load(stream).Root;
            }
        }

        // Creates the x:Class the .xaml names; its constructor's InitializeComponent() builds it.
        internal static object CreateComponent(Assembly assembly, Uri uri)
        {
            string className = Read(assembly, uri).Attribute(XName.Get("Class", XAML_NS)).Value;
            return Activator.CreateInstance(assembly.GetType(className, true));
        }

        internal static void Load(object component, Uri uri)
        {
            Fill(component, component, Read(component.GetType().Assembly, uri));
        }

        private static object Build(object component, XElement element)
        {
            object instance = Activator.CreateInstance(ResolveType(component, element.Name));
            Fill(component, instance, element);
            return instance;
        }

        private static Type ResolveType(object component, XName name)
        {
            string ns = name.NamespaceName;
            // Only the namespace part of a clr-namespace is used, and types are looked for in this
            // assembly and the component's alone; Silverlight also honours the assembly= part.
            string[] namespaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : DEFAULT_NAMESPACES;
            foreach (string candidate in namespaces)
                foreach (Assembly assembly in new[] { typeof(XamlLoader).Assembly, component.GetType().Assembly })
                {
                    Type type = assembly.GetType(candidate + "." + name.LocalName);
                    if (type != null) return type;
                }
            throw new TypeLoadException("unknown XAML element " + name);
        }

        private static void Fill(object component, object target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
                SetAttribute(component, target, attribute);
            if (target is DataTemplate) return; // its content is not built
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(target, Build(component, child));
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (property == null) continue; // a property the stand-in does not have (Grid.RowDefinitions, ...)
                foreach (XElement item in child.Elements())
                {
                    object value = Build(component, item);
                    object current = property.GetValue(target);
                    if (current is IDictionary)
                        ((IDictionary)current)[(string)item.Attribute(XName.Get("Key", XAML_NS)) ?? (string)item.Attribute(XName.Get("Name", XAML_NS))] = value;
                    else if (current is IList)
                        ((IList)current).Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static void SetAttribute(object component, object target, XAttribute attribute)
        {
            if (attribute.Name == XName.Get("Name", XAML_NS))
            {
                if (target is FrameworkElement) ((FrameworkElement)target).Name = attribute.Value;
                if (component is FrameworkElement) ((FrameworkElement)component).NameScope[attribute.Value] = target;
                return;
            }
            // namespace declarations, x:Class, x:Key, and attached properties (Grid.Row, shell:SystemTray.IsVisible)
            if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || attribute.Name.LocalName.Contains('.'))
                return;
            EventInfo eventInfo = target.GetType().GetEvent(attribute.Name.LocalName);
            if (eventInfo != null)
            {
                MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (handler == null) throw new MissingMethodException(component.GetType().FullName, attribute.Value);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
            if (property == null || !property.CanWrite) return; // Margin, Style, ... are not part of the stand-in
            object value = Value(component, attribute.Value, property.PropertyType);
            // An unresolved StaticResource gives null and leaves the property unchanged;
            // Silverlight fails the load instead.
            if (value != null) property.SetValue(target, value);
        }

        private static object Value(object component, string text, Type type)
        {
            if (text.StartsWith("{StaticResource "))
                return Resource(component, text.Substring(16).TrimEnd('}').Trim());
            // A binding is read once at load, from the StaticResource it names and along its Path.
            // It has no DataContext and never updates later, while Silverlight keeps bound values
            // in step with their source.
            if (text.StartsWith("{Binding "))
            {
                object source = Resource(component, Regex.Match(text, @"StaticResource (\w+)").Groups[1].Value);
                foreach (string part in Regex.Match(text, @"Path=([\w.]+)").Groups[1].Value.Split('.'))
                    source = source.GetType().GetProperty(part).GetValue(source);
                return source;
            }
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsEnum) return Enum.Parse(underlying, text);
            // Other text goes through Convert.ChangeType, so a type such as Brush throws
            // InvalidCastException; Silverlight's XAML type converters would turn a colour name
            // into a brush.
            return Convert.ChangeType(text, underlying, CultureInfo.InvariantCulture);
        }

        // x:Key or x:Name in the page's resources, then the application's; theme styles and fonts are not there.
        private static object Resource(object component, string key)
        {
            object value;
            FrameworkElement element = component as FrameworkElement;
            if (element != null && element.Resources.TryGetValue(key, out value)) return value;
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        private static void AddContent(object target, object child)
        {
            // Content goes to the first of these properties the type has, not to the one a
            // ContentProperty attribute names as in Silverlight.
            foreach (string name in CONTENT_PROPERTIES)
            {
                PropertyInfo property = target.GetType().GetProperty(name);
                if (property == null) continue;
                IList list = property.GetValue(target) as IList;
                if (list != null) list.Add(child);
                else property.SetValue(target, child);
                return;
            }
            throw new NotSupportedException(target.GetType().Name + " cannot hold " + child.GetType().Name);
        }
    }

    internal static class LogicalTree
    {
        internal static IEnumerable<object> Children(object element)
        {
            if (element is Panel) return ((Panel)element).Children;
            if (element is Microsoft.Phone.Controls.Pivot) return ((Microsoft.Phone.Controls.Pivot)element).Items;
            if (element is ContentControl && ((ContentControl)element).Content != null) return new[] { ((ContentControl)element).Content };
            return Enumerable.Empty<object>();
        }

        internal static IEnumerable<object> Descendants(object element)
        {
            yield return element;
            foreach (object child in Children(element))
                foreach (object descendant in Descendants(child))
                    yield return descendant;
        }
    }
}
