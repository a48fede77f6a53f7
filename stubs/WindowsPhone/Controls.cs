// Stand-in for Silverlight's System.Windows.Controls and .Primitives: the controls the app's
// pages use, with their content, children, items (ItemsSource and ItemTemplate), text, focus,
// clicks and selection. No layout or drawing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using PhoneStandIn;

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    /// <summary>A list of child elements whose parent is set when they join it.</summary>
    public class UIElementCollection : Collection<FrameworkElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        /// <summary>
        /// Adds the element and sets its parent without checking whether it already has one, unlike
        /// Silverlight, which throws when an element that is already another element's child is
        /// added.
        /// </summary>
        protected override void InsertItem(int index, FrameworkElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    public class Control : FrameworkElement
    {
        public double FontSize { get; set; }
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        /// <summary>
        /// Always moves focus and returns true here, with no check of whether the control can take
        /// focus, unlike Silverlight, which returns false for a control that is disabled or not
        /// shown.
        /// </summary>
        public bool Focus()
        {
            var old = PhoneHost.Current.Focused;
            if (old != this)
            {
                PhoneHost.Current.Focused = this;
                old?.LostFocus?.Invoke(old, new RoutedEventArgs());
                GotFocus?.Invoke(this, new RoutedEventArgs());
            }
            return true;
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                Adopt(value as FrameworkElement);
            }
        }

        public override IEnumerable<FrameworkElement> ChildElements()
        {
            return content is FrameworkElement element ? new[] { element } : Enumerable.Empty<FrameworkElement>();
        }

        public override string ShownText()
        {
            return content is FrameworkElement ? null : content?.ToString();
        }
    }

    public class UserControl : ContentControl { }

    public class ScrollViewer : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal override void Tap() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }

        public override string ShownText() { return Text; }
    }

    public class TextBox : Control
    {
        private string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value ?? string.Empty;
                    TextChanged?.Invoke(this, new TextChangedEventArgs());
                }
            }
        }

        public event TextChangedEventHandler TextChanged;

        public override string ShownText() { return Text; }
    }

    public class Image : FrameworkElement { }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; }

        public override IEnumerable<FrameworkElement> ChildElements() { return Children; }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    /// <summary>
    /// Shows its ItemsSource (followed when it is an ObservableCollection) or else its Items; an
    /// item that is not an element is built from ItemTemplate with the item as DataContext.
    /// </summary>
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private List<FrameworkElement> containers = new List<FrameworkElement>();

        public ItemsControl()
        {
            // Changes to Items while ItemsSource is set are silently ignored here, unlike
            // Silverlight, which throws when Items is changed while ItemsSource is in use.
            Items.CollectionChanged += (sender, e) => { if (itemsSource == null) ItemsChanged(); };
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            // Setting ItemsSource while Items still holds entries is accepted here, unlike
            // Silverlight, which throws unless Items is empty.
            set
            {
                if (itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnSourceChanged;
                }
                itemsSource = value;
                if (value is INotifyCollectionChanged changing)
                {
                    changing.CollectionChanged += OnSourceChanged;
                }
                ItemsChanged();
            }
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) { ItemsChanged(); }

        internal virtual void ItemsChanged()
        {
            containers = (itemsSource ?? Items).Cast<object>().Select(Container).ToList();
            containers.ForEach(Adopt);
        }

        internal virtual FrameworkElement Container(object item)
        {
            if (item is FrameworkElement element)
            {
                return element;
            }
            var built = ItemTemplate != null ? ItemTemplate.LoadContent() : new TextBlock { Text = item?.ToString() };
            built.DataContext = item;
            return built;
        }

        public override IEnumerable<FrameworkElement> ChildElements() { return containers; }
    }

    public class ListBoxItem : ContentControl
    {
        internal ListBox Owner;
        internal object Item;

        internal override void Tap() { Owner.SelectedItem = Item; }
    }

    public class ListBox : ItemsControl
    {
        private object selectedItem;

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (!Equals(selectedItem, value))
                {
                    selectedItem = value;
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
                }
            }
        }

        internal override void ItemsChanged()
        {
            base.ItemsChanged();
            if (selectedItem != null && !ChildElements().Any(c => Equals(((ListBoxItem)c).Item, selectedItem)))
            {
                SelectedItem = null;
            }
        }

        internal override FrameworkElement Container(object item)
        {
            var container = new ListBoxItem { Owner = this, Item = item, DataContext = item };
            container.Content = ItemTemplate != null ? base.Container(item) : item;
            return container;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>Shows its child over the page while open; the host prints the open ones.</summary>
    public class Popup : FrameworkElement
    {
        private FrameworkElement child;

        public FrameworkElement Child
        {
            get { return child; }
            set
            {
                child = value;
                Adopt(value);
            }
        }

        public bool IsOpen
        {
            get { return PhoneHost.Current.Overlays.Contains(this); }
            set { PhoneHost.Current.SetOpen(this, value); }
        }

        public override IEnumerable<FrameworkElement> ChildElements()
        {
            return child == null ? Enumerable.Empty<FrameworkElement>() : new[] { child };
        }
    }
}
