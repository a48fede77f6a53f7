// Stand-in for Silverlight's XAML parser: builds an element tree from XAML onto a component
// (types from the xmlns, attributes to properties or to the component's handler methods, x:Name,
// x:Key resources, {Binding Path}, {StaticResource Key}, property elements). Attributes that have
// no property here (layout, fonts, drawing) are accepted and ignored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

namespace PhoneStandIn
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<XName, Type> Types = new Dictionary<XName, Type>();

        /// <summary>The phone theme's resources that the app's pages use.</summary>
        private static readonly Dictionary<string, object> Theme = new Dictionary<string, object>
        {
            { "PhoneFontFamilyNormal", "Segoe WP" },
            { "PhoneFontSizeNormal", 20.0 },
            { "PhoneFontSizeExtraLarge", 32.0 },
            { "PhoneForegroundBrush", "#FFFFFFFF" },
        };

        internal static void Load(object component, XElement root)
        {
            Fill(component, root, component, component as FrameworkElement);
        }

        /// <summary>Creates the object of an element; names go to the scope, or to a new one at a template's root.</summary>
        internal static object Create(XElement element, object component, FrameworkElement scope)
        {
            var type = Resolve(element.Name);
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate { Xaml = element, Component = component };
            }
            object created = Activator.CreateInstance(type);
            Fill(created, element, component, scope ?? created as FrameworkElement);
            return created;
        }

        private static Type Resolve(XName name)
        {
            if (!Types.TryGetValue(name, out var type))
            {
                string ns = name.NamespaceName;
                var namespaces = ns.StartsWith("clr-namespace:")
                    ? new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] }
                    : new[] { "System.Windows.Controls", "System.Windows" };
                type = namespaces.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n + "." + name.LocalName)))
                    .FirstOrDefault(t => t != null) ?? throw new InvalidOperationException("Unknown XAML type " + name);
                Types[name] = type;
            }
            return type;
        }

        private static void Fill(object target, XElement element, object component, FrameworkElement scope)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                    scope.NameScope[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace != X && !attribute.Name.LocalName.Contains("."))
                {
                    SetMember(target, attribute.Name.LocalName, attribute.Value, component);
                }
            }
            foreach (var child in element.Elements())
            {
                if (!child.Name.LocalName.Contains("."))
                {
                    AddChild(target, Create(child, component, scope));
                    continue;
                }
                string[] parts = child.Name.LocalName.Split('.');
                var property = target.GetType().GetProperty(parts[1]);
                var setter = property == null ? Resolve(child.Name.Namespace + parts[0]).GetMethod("Set" + parts[1]) : null;
                if (property == null && setter == null)
                {
                    continue;
                }
                var values = child.Elements().Select(c => Create(c, component, scope)).ToList();
                if (setter != null)
                {
                    values.ForEach(v => setter.Invoke(null, new[] { target, v }));
                }
                else if (property.GetValue(target) is ResourceDictionary resources)
                {
                    var keys = child.Elements().Select(c => (string)c.Attribute(X + "Key")).ToList();
                    for (int i = 0; i < values.Count; i++)
                    {
                        resources[keys[i]] = values[i];
                    }
                }
                else if (property.GetValue(target) is IList list)
                {
                    values.ForEach(v => list.Add(v));
                }
                else
                {
                    property.SetValue(target, values.Single());
                }
            }
        }

        private static void AddChild(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel:
                    panel.Children.Add((FrameworkElement)child);
                    break;
                case ItemsControl items:
                    items.Items.Add(child);
                    break;
                case ContentControl content:
                    content.Content = child;
                    break;
                case Popup popup:
                    popup.Child = (FrameworkElement)child;
                    break;
                default:
                    throw new InvalidOperationException(parent.GetType().Name + " takes no content");
            }
        }

        private static void SetMember(object target, string name, string value, object component)
        {
            var property = target.GetType().GetProperty(name);
            if (property != null && property.GetSetMethod() != null)
            {
                if (value.StartsWith("{Binding"))
                {
                    // Only a bare path, or one after Path=, is taken. Options such as Mode or
                    // Converter stay in the path string, so the property lookup in Apply finds
                    // nothing and the target gets null; Silverlight applies those options instead.
                    string path = value.Substring("{Binding".Length).TrimEnd('}').Trim();
                    ((FrameworkElement)target).SetBinding(property, path.StartsWith("Path=") ? path.Substring(5) : path);
                }
                else if (value.StartsWith("{StaticResource "))
                {
                    property.SetValue(target, FindResource(value.Substring("{StaticResource ".Length).TrimEnd('}').Trim(), component));
                }
                else if (Convert(value, property.PropertyType, out object converted))
                {
                    property.SetValue(target, converted);
                }
                return;
            }
            var handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                var method = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new InvalidOperationException("No handler " + value + " on " + component.GetType().Name);
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
            }
        }

        /// <summary>
        /// Only the component's own Resources, then the application's, then the fixed theme are
        /// searched. Silverlight also looks in the Resources of each element between the
        /// referencing one and the root.
        /// </summary>
        private static object FindResource(string key, object component)
        {
            var local = (component as FrameworkElement)?.Resources;
            if (local != null && local.Contains(key))
            {
                return local[key];
            }
            if (Application.Current != null && Application.Current.Resources.Contains(key))
            {
                return Application.Current.Resources[key];
            }
            return Theme.TryGetValue(key, out var themed) ? themed : throw new InvalidOperationException("No resource " + key);
        }

        private static bool Convert(string value, Type type, out object converted)
        {
            converted = null;
            if (type == typeof(string) || type == typeof(object))
            {
                converted = value;
            }
            else if (type.IsEnum && Enum.TryParse(type, value, out var parsed))
            {
                converted = parsed;
            }
            else if (type == typeof(double) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                converted = number;
            }
            else if (type == typeof(bool) && bool.TryParse(value, out bool flag))
            {
                converted = flag;
            }
            return converted != null;
        }
    }
}
