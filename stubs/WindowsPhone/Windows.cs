// Stand-in for Silverlight's System.Windows: the element tree (parent, DataContext, bindings,
// names, visibility, input events), resources, templates, the application and the message box.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using PhoneStandIn;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Style
    {
        public string TargetType { get; set; }
    }

    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public object this[object key]
        {
            get { return items.TryGetValue(key, out var value) ? value : null; }
            set { items[key] = value; }
        }

        public bool Contains(object key) { return items.ContainsKey(key); }
    }

    /// <summary>Keeps its XAML and builds a new element tree from it for each item.</summary>
    public class DataTemplate
    {
        internal XElement Xaml;
        internal object Component;

        public FrameworkElement LoadContent()
        {
            return (FrameworkElement)XamlLoader.Create(Xaml.Elements().First(), Component, null);
        }
    }

    public class FrameworkElement
    {
        private object dataContext;
        private bool hasDataContext;
        private readonly List<KeyValuePair<PropertyInfo, string>> bindings = new List<KeyValuePair<PropertyInfo, string>>();
        internal readonly Dictionary<string, object> NameScope = new Dictionary<string, object>();
        internal ContextMenu ContextMenu;

        public string Name { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public object Tag { get; set; }
        public Style Style { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public Visibility Visibility { get; set; }

        public object DataContext
        {
            get { return hasDataContext ? dataContext : Parent?.DataContext; }
            set
            {
                dataContext = value;
                hasDataContext = true;
                RefreshBindings();
            }
        }

        public event RoutedEventHandler Loaded;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;

        /// <summary>
        /// Only this element's own NameScope is searched. The loader fills that scope only on the
        /// root or template root it builds, so calling FindName on an inner element gives null.
        /// Silverlight searches the whole XAML namescope the element belongs to.
        /// </summary>
        public object FindName(string name)
        {
            return NameScope.TryGetValue(name, out var found) ? found : null;
        }

        /// <summary>The elements this one holds, in order.</summary>
        public virtual IEnumerable<FrameworkElement> ChildElements() { return Enumerable.Empty<FrameworkElement>(); }

        /// <summary>What the element shows as text, if any.</summary>
        public virtual string ShownText() { return null; }

        internal void SetBinding(PropertyInfo property, string path)
        {
            bindings.Add(new KeyValuePair<PropertyInfo, string>(property, path));
            Apply(bindings[bindings.Count - 1]);
        }

        /// <summary>
        /// The value is read once, by reflection, when the binding is set, when the DataContext
        /// changes or when the element is adopted. Property change notifications are not listened
        /// to, unlike a Silverlight one-way binding, which updates on INotifyPropertyChanged.
        /// </summary>
        private void Apply(KeyValuePair<PropertyInfo, string> binding)
        {
            object source = DataContext;
            object value = source?.GetType().GetProperty(binding.Value)?.GetValue(source);
            binding.Key.SetValue(this, binding.Key.PropertyType == typeof(string) ? value?.ToString() : value);
        }

        internal void RefreshBindings()
        {
            bindings.ForEach(Apply);
            foreach (var child in ChildElements().ToList())
            {
                child.RefreshBindings();
            }
        }

        /// <summary>Makes this element the parent of the child, so it inherits the DataContext.</summary>
        internal void Adopt(FrameworkElement child)
        {
            if (child != null)
            {
                child.Parent = this;
                child.RefreshBindings();
            }
        }

        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }

        /// <summary>A tap: handled by the element itself, or a mouse press and release that bubble up.</summary>
        internal virtual void Tap()
        {
            var args = new MouseButtonEventArgs();
            for (var e = this; e != null && !args.Handled; e = e.Parent)
            {
                e.MouseLeftButtonDown?.Invoke(e, args);
            }
            args = new MouseButtonEventArgs();
            for (var e = this; e != null && !args.Handled; e = e.Parent)
            {
                e.MouseLeftButtonUp?.Invoke(e, args);
            }
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception) { ExceptionObject = exception; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public FrameworkElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>Builds the tree of the embedded XAML "/Assembly;component/path" on the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            using (var stream = GetResourceStream(resourceLocator).Stream)
            {
                XamlLoader.Load(component, XDocument.Load(stream).Root);
            }
        }

        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string[] parts = uriResource.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            return stream == null ? null : new StreamResourceInfo(stream);
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Returns nothing and does not block; Silverlight's MessageBox.Show shows a modal box and
        /// returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            PhoneHost.Current.Show("MessageBox: " + messageBoxText);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(IO.Stream stream) { Stream = stream; }
        public IO.Stream Stream { get; }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public static class FocusManager
    {
        public static object GetFocusedElement() { return PhoneHost.Current.Focused; }
    }
}
