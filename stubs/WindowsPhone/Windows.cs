// Stand-in for the Windows Phone 8 Silverlight runtime (System.Windows and its neighbours): only the members
// DrawingBoard calls, plus what the phone's host does with them. No rendering, layout or styling.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Navigation;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception) => ExceptionObject = exception;
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public record struct Point(double X, double Y);

    public record struct Size(double Width, double Height);

    public class ResourceDictionary : Dictionary<object, object> { }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        // The host's part: what the user has been shown, and the answers the user will give (OK when none is queued).
        public static List<string> Shown { get; } = new List<string>();
        public static Queue<MessageBoxResult> Answers { get; } = new Queue<MessageBoxResult>();

        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, string.Empty, MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Shown.Add(messageBoxText);
            return Answers.Count > 0 ? Answers.Dequeue() : MessageBoxResult.OK;
        }
    }

    public class Application
    {
        public Application() => Current = this;

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator);

        // The host's part: an exception the app let escape; false when the app did not handle it and must close.
        public bool RaiseUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class DependencyObject { }

    public class UIElement : DependencyObject
    {
        /// <summary>
        /// The size is fixed at 480 by 800 here, while in Silverlight RenderSize is what layout
        /// actually produced, and is zero before the element has been laid out.
        /// </summary>
        public Size RenderSize => new Size(480, 800);
        public event Input.MouseButtonEventHandler MouseLeftButtonDown;
        public event Input.MouseButtonEventHandler MouseLeftButtonUp;
        public event Input.MouseEventHandler MouseMove;
        public event EventHandler<Input.GestureEventArgs> Hold;
        public event EventHandler<Input.GestureEventArgs> Tap;

        /// <summary>
        /// Always true here, whereas Silverlight returns false when capture cannot be taken.
        /// </summary>
        public bool CaptureMouse() => true;

        // The host's part: the user's finger on this element.
        public void TouchDown(Point position) => MouseLeftButtonDown?.Invoke(this, new Input.MouseButtonEventArgs(position));
        public void TouchMove(Point position) => MouseMove?.Invoke(this, new Input.MouseEventArgs(position));
        public void TouchUp(Point position) => MouseLeftButtonUp?.Invoke(this, new Input.MouseButtonEventArgs(position));
        public void TouchHold() => Hold?.Invoke(this, new Input.GestureEventArgs());
        public virtual void TouchTap() => Tap?.Invoke(this, new Input.GestureEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        private readonly List<Data.Binding> bindings = new List<Data.Binding>();
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        private object dataContext;
        private FrameworkElement parent;

        public string Name { get; set; }
        public double Width { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;
        internal event Action DataContextChanged;

        public object DataContext
        {
            get => dataContext ?? Parent?.DataContext;
            set { dataContext = value; Refresh(); }
        }

        public FrameworkElement Parent
        {
            get => parent;
            internal set { parent = value; value.DataContextChanged += Refresh; Refresh(); }
        }

        /// <summary>
        /// Names are filled only on the view whose XAML was loaded, so a child element finds
        /// nothing here, unlike Silverlight, which searches the element's whole namescope.
        /// </summary>
        public object FindName(string name) => Names.GetValueOrDefault(name);

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());

        internal void SetBinding(PropertyInfo property, Data.Binding binding)
        {
            binding.Target = (this, property);
            bindings.Add(binding);
            binding.Bind(DataContext);
        }

        internal void Adopt(object child)
        {
            if (child is FrameworkElement element)
            {
                element.Parent = this;
            }
        }

        // A property bound TwoWay was changed by the user.
        protected void Changed(string property) => bindings.FindAll(b => b.TwoWay && b.Target.Property.Name == property).ForEach(b => b.PushBack());

        private void Refresh()
        {
            bindings.ForEach(b => b.Bind(DataContext));
            DataContextChanged?.Invoke();
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        private object source;

        public string Path { get; set; }
        public bool TwoWay { get; set; }
        public IValueConverter Converter { get; set; }
        internal (FrameworkElement Element, PropertyInfo Property) Target { get; set; }

        internal void Bind(object newSource)
        {
            if (source is INotifyPropertyChanged old)
            {
                old.PropertyChanged -= SourceChanged;
            }
            source = newSource;
            if (source is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += SourceChanged;
            }
            if (source != null)
            {
                Push();
            }
        }

        internal void PushBack()
        {
            var property = source?.GetType().GetProperty(Path);
            property?.SetValue(source, Xaml.To(Target.Property.GetValue(Target.Element), property.PropertyType));
        }

        private void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Path)
            {
                Push();
            }
        }

        private void Push()
        {
            // Path is read as one property name on the source, whereas Silverlight also follows
            // dotted paths and indexers.
            var value = source.GetType().GetProperty(Path).GetValue(source);
            var type = Target.Property.PropertyType;
            Target.Property.SetValue(Target.Element, Converter != null ? Converter.Convert(value, type, null, CultureInfo.CurrentCulture) : Xaml.To(value, type));
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Settings live only in memory here, with no Save, unlike the phone's, which keep them in
    /// isolated storage across runs.
    /// </summary>
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();

        public bool Contains(string key) => ContainsKey(key);
    }
}
