// Stand-in for the phone runtime's XAML reader behind Application.LoadComponent: builds a view's tree from the
// XAML embedded in the app's assembly. Attributes with no member here (layout, fonts, styles) are passed over.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    internal class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] Presentation = { "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes" };
        private static readonly string[] ContentProperties = { "Children", "Buttons", "Content", "Child" };
        private readonly object component;

        private Xaml(object component) => this.component = component;

        internal static void Load(object component, Uri resourceLocator)
        {
            var path = resourceLocator.OriginalString.Split(";component/")[1];
            using var stream = component.GetType().Assembly.GetManifestResourceStream(path);
            new Xaml(component).Fill(component, XElement.Load(stream));
        }

        // A value converted to the property's type.
        internal static object To(object value, Type type) => value == null || type.IsInstanceOfType(value) ? value
            : type.IsEnum ? Enum.Parse(type, value.ToString())
            : type == typeof(Brush) ? new SolidColorBrush((Color)typeof(Colors).GetProperty(value.ToString()).GetValue(null))
            : type == typeof(Uri) ? new Uri(value.ToString(), UriKind.RelativeOrAbsolute)
            : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

        private object Create(XElement element)
        {
            var spaces = element.Name.NamespaceName.StartsWith("clr-namespace:") ? new[] { element.Name.NamespaceName[14..].Split(';')[0] } : Presentation;
            var type = spaces.SelectMany(space => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(space + "." + element.Name.LocalName))).First(t => t != null);
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate(() => Create(element.Elements().First()));
            }
            var created = Activator.CreateInstance(type);
            Fill(created, element);
            return created;
        }

        private void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None || a.Name == X + "Name"))
            {
                var evt = target.GetType().GetEvent(attribute.Name.LocalName);
                var property = target.GetType().GetProperty(attribute.Name.LocalName);
                if (attribute.Name == X + "Name")
                {
                    (component as FrameworkElement)?.Names.Add(attribute.Value, target);
                    (target as FrameworkElement)?.Name = attribute.Value;
                }
                else if (evt != null)
                {
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, component, attribute.Value));
                }
                else if (property != null && attribute.Value.StartsWith("{Binding"))
                {
                    ((FrameworkElement)target).SetBinding(property, Binding(attribute.Value[8..^1]));
                }
                else if (property != null)
                {
                    property.SetValue(target, To(Value(attribute.Value), property.PropertyType));
                }
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                // Without a property element, the content property is the first of the four listed
                // names that the type has, not the one its ContentProperty attribute names as in
                // Silverlight.
                var property = dot > 0 ? target.GetType().GetProperty(child.Name.LocalName[(dot + 1)..])
                    : ContentProperties.Select(target.GetType().GetProperty).FirstOrDefault(p => p != null);
                foreach (var item in property == null ? Enumerable.Empty<XElement>() : dot > 0 ? child.Elements() : new[] { child })
                {
                    var value = Create(item);
                    switch (property.GetValue(target))
                    {
                        case ResourceDictionary resources:
                            resources[item.Attribute(X + "Key").Value] = value;
                            break;
                        case IList list:
                            list.Add(value);
                            break;
                        default:
                            property.SetValue(target, value);
                            break;
                    }
                }
            }
        }

        private Binding Binding(string markup)
        {
            var binding = new Binding();
            // Only Path, Mode and Converter are read here, and ConverterParameter, ElementName,
            // Source and the like, which Silverlight honours, are passed over.
            foreach (var part in markup.Split(',').Select(part => part.Trim().Split('=', 2)))
            {
                if (part.Length == 1)
                {
                    binding.Path = part[0];
                }
                else if (part[0] == "Mode")
                {
                    // OneTime is treated like OneWay here.
                    binding.TwoWay = part[1] == "TwoWay";
                }
                else if (part[0] == "Converter")
                {
                    binding.Converter = (IValueConverter)Value(part[1]);
                }
            }
            return binding;
        }

        // A {StaticResource} from the view's resources, then the App's; the phone theme's keys resolve to nothing.
        private object Value(string text)
        {
            if (!text.StartsWith("{StaticResource "))
            {
                return text;
            }
            // Resources of elements between the target and the view are not searched, unlike
            // Silverlight, which walks up the tree.
            var key = text[16..^1];
            var own = (component as FrameworkElement)?.Resources ?? Application.Current.Resources;
            return own.GetValueOrDefault(key) ?? Application.Current.Resources.GetValueOrDefault(key);
        }
    }
}
