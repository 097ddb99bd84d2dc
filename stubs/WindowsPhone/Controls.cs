// Stand-in for the Windows Phone 8 Silverlight controls, ink and input: only the members DrawingBoard calls,
// plus what the phone's host does with them. No rendering, layout or styling.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        public UIElementCollection(FrameworkElement owner) => this.owner = owner;

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() => Children = new UIElementCollection(this);

        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class InkPresenter : Panel
    {
        public StrokeCollection Strokes { get; } = new StrokeCollection();
    }

    public class ContentControl : FrameworkElement
    {
        private object content;

        public object Content
        {
            get => content;
            set { content = value; Adopt(value); }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        public override void TouchTap()
        {
            base.TouchTap();
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ListBoxItem : ContentControl
    {
        public bool IsSelected { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Slider : FrameworkElement
    {
        private double value;

        public double Minimum { get; set; }
        public double Maximum { get; set; }

        public double Value
        {
            get => value;
            set
            {
                // Only a set is clamped here; changing Minimum or Maximum later leaves Value as it
                // is, where Silverlight's RangeBase coerces it into the new range.
                value = Math.Min(Math.Max(value, Minimum), Maximum);
                if (this.value != value)
                {
                    this.value = value;
                    Changed(nameof(Value));
                }
            }
        }
    }

    public class DataTemplate
    {
        private readonly Func<object> create;

        public DataTemplate(Func<object> create) => this.create = create;

        public DependencyObject LoadContent() => (DependencyObject)create();
    }

    public class ListBox : FrameworkElement
    {
        private IEnumerable itemsSource;

        public DataTemplate ItemTemplate { get; set; }
        /// <summary>
        /// Items holds the ListBoxItem containers, each with its data in DataContext; in
        /// Silverlight, Items holds the data objects themselves.
        /// </summary>
        public List<ListBoxItem> Items { get; } = new List<ListBoxItem>();
        public IList SelectedItems => Items.Where(item => item.IsSelected).Select(item => item.DataContext).ToList();

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= ItemsChanged;
                }
                itemsSource = value;
                if (value is INotifyCollectionChanged notifying)
                {
                    notifying.CollectionChanged += ItemsChanged;
                }
                ItemsChanged(null, null);
            }
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var old = Items.ToList();
            Items.Clear();
            foreach (var data in itemsSource ?? Array.Empty<object>())
            {
                var item = old.Find(i => i.DataContext == data);
                if (item == null)
                {
                    item = new ListBoxItem { DataContext = data, Content = ItemTemplate.LoadContent() };
                    Adopt(item);
                }
                Items.Add(item);
            }
        }
    }

    public class Page : FrameworkElement
    {
        private UIElement content;

        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        public UIElement Content
        {
            get => content;
            set { content = value; Adopt(value); }
        }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        private UIElement child;
        private bool isOpen;

        public event EventHandler Opened;

        public UIElement Child
        {
            get => child;
            set { child = value; Adopt(value); }
        }

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                if (value)
                {
                    Opened?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Ink
{
    public class DrawingAttributes
    {
        public Color Color { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public class Stroke
    {
        public Input.StylusPointCollection StylusPoints { get; } = new Input.StylusPointCollection();
        public DrawingAttributes DrawingAttributes { get; } = new DrawingAttributes();
    }

    public class StrokeCollection : Collection<Stroke> { }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        private readonly Point position;

        public MouseEventArgs(Point position) => this.position = position;

        /// <summary>
        /// relativeTo is ignored and the same point is given for any element; Silverlight gives the
        /// position relative to the element passed.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) => position;
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public MouseButtonEventArgs(Point position) : base(position) { }

        public bool Handled { get; set; }
    }

    public class GestureEventArgs : RoutedEventArgs { }

    public record struct StylusPoint(double X, double Y);

    public class StylusPointCollection : Collection<StylusPoint> { }
}
