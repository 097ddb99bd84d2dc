// Stand-in for the Windows Phone 8 SDK (Microsoft.Phone), its navigation, the Marketplace, the camera and the ad
// service: only the members DrawingBoard calls. The class Phone plays the phone itself: launch, back key, turning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception) => Exception = exception;
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame) => this.frame = frame;

        public bool Navigate(Uri source) => frame.Navigate(source);
        public void GoBack() => frame.GoBack();
    }

    public class UriMapping
    {
        public Uri Uri { get; set; }
        public Uri MappedUri { get; set; }
    }

    public class UriMapper
    {
        public List<UriMapping> UriMappings { get; } = new List<UriMapping>();

        public Uri MapUri(Uri uri)
        {
            foreach (var mapping in UriMappings)
            {
                var pattern = Regex.Replace(Regex.Escape(mapping.Uri.OriginalString), @"\\\{(\w+)}", "(?<$1>[^/?]*)");
                var match = Regex.Match(uri.OriginalString, "^" + pattern + "$");
                if (match.Success)
                {
                    return new Uri(Regex.Replace(mapping.MappedUri.OriginalString, @"\{(\w+)}", m => match.Groups[m.Groups[1].Value].Value), UriKind.Relative);
                }
            }
            return uri;
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { None, Portrait, Landscape, PortraitUp, PortraitDown, LandscapeLeft, LandscapeRight }

    public class OrientationChangedEventArgs : EventArgs { }

    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }
        public PageOrientation Orientation { get; set; }
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;
        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal void Turn(PageOrientation orientation)
        {
            // The turn is always taken and OrientationChanged raised, even for the same
            // orientation; on a phone, a page turns only to orientations its SupportedOrientations
            // allows.
            Orientation = orientation;
            OrientationChanged?.Invoke(this, new OrientationChangedEventArgs());
        }

        internal bool PressBack()
        {
            var e = new CancelEventArgs();
            BackKeyPress?.Invoke(this, e);
            return e.Cancel;
        }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<PhoneApplicationPage> pages = new Stack<PhoneApplicationPage>();

        public PhoneApplicationFrame() => Phone.Frame = this;

        public UriMapper UriMapper { get; set; }
        public PhoneApplicationPage Content => pages.Count > 0 ? pages.Peek() : null;
        public bool CanGoBack => pages.Count > 1;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            // Navigation finishes inside this call: OnNavigatedTo, Loaded and Navigated have all
            // run when it returns, where the phone's Navigate only starts it and completes later.
            var parts = (UriMapper?.MapUri(source) ?? source).OriginalString.Split('?');
            PhoneApplicationPage page;
            try
            {
                var assembly = Application.Current.GetType().Assembly;
                using var xaml = assembly.GetManifestResourceStream(parts[0].TrimStart('/')) ?? throw new InvalidOperationException($"No XAML was found at the location '{parts[0]}'.");
                page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(XElement.Load(xaml).Attribute(Xaml.X + "Class").Value));
            }
            catch (Exception exception)
            {
                var e = new NavigationFailedEventArgs(exception);
                NavigationFailed?.Invoke(this, e);
                if (!e.Handled)
                {
                    throw;
                }
                return false;
            }
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext();
            foreach (var pair in parts.Skip(1).SelectMany(query => query.Split('&')).Select(pair => pair.Split('=')))
            {
                page.NavigationContext.QueryString[pair[0]] = Uri.UnescapeDataString(pair[1]);
            }
            pages.Push(page);
            Show();
            return true;
        }

        public void GoBack()
        {
            pages.Pop();
            Show();
        }

        private void Show()
        {
            Content.OnNavigatedTo(new NavigationEventArgs());
            Content.RaiseLoaded();
            Navigated?.Invoke(this, new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    // DrawingBoard imports this namespace without calling anything in it.
    public static class NamespacePlaceholder { }
}

namespace Microsoft.Phone.Info
{
    // DrawingBoard imports this namespace without calling anything in it.
    public static class NamespacePlaceholder { }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() => Current = this;

        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        // The stand-in never sends the app to the background, so these are never raised.
        public event EventHandler<ActivatedEventArgs> Activated { add { } remove { } }
        public event EventHandler<DeactivatedEventArgs> Deactivated { add { } remove { } }

        internal void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();
        public double DefaultSize => 72;
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        // The host's part: the user taps the button; a disabled one does nothing.
        public void TouchTap()
        {
            if (IsEnabled)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        // The Marketplace stand-in answers trial (unpaid); only a test's own call may set it otherwise.
        public static bool Trial { get; set; } = true;

        public bool IsTrial() => Trial;
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; init; }
        public Stream ChosenPhoto { get; init; }
    }

    public class CameraCaptureTask
    {
        // The photo the user takes next; none means the user cancels the capture.
        public static Stream Photo { get; set; }
        public event EventHandler<PhotoResult> Completed;

        /// <summary>
        /// Completed is raised inside Show; on a phone it comes later, once the app returns from
        /// the camera.
        /// </summary>
        public void Show() => Completed?.Invoke(this, new PhotoResult { TaskResult = Photo != null ? TaskResult.OK : TaskResult.Cancel, ChosenPhoto = Photo });
    }

    public class MarketplaceDetailTask
    {
        // How often the Marketplace's detail page has been opened.
        public static int Opened { get; set; }
        public string ContentIdentifier { get; set; }

        /// <summary>
        /// ContentIdentifier is ignored and only the count goes up, where the phone opens the
        /// detail page of the product it names.
        /// </summary>
        public void Show() => Opened++;
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    // The ad service can't be had here: the control shows no ad.
    public class AdControl : FrameworkElement { }
}

namespace Microsoft.Phone
{
    // The phone itself: it launches the app, and passes on the back key and the turning of the phone.
    public static class Phone
    {
        public static PhoneApplicationFrame Frame { get; internal set; }

        public static T Launch<T>() where T : Application, new()
        {
            var app = new T();
            PhoneApplicationService.Current.RaiseLaunching();
            var manifest = XElement.Load(typeof(T).Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"));
            var page = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
            Frame.Navigate(new Uri("/" + page, UriKind.Relative));
            return app;
        }

        // The hardware back key; false when it closed the app.
        public static bool Back()
        {
            if (Frame.Content.PressBack())
            {
                return true;
            }
            if (Frame.CanGoBack)
            {
                Frame.GoBack();
                return true;
            }
            PhoneApplicationService.Current.RaiseClosing();
            return false;
        }

        public static void Turn(PageOrientation orientation) => Frame.Content.Turn(orientation);
    }
}
