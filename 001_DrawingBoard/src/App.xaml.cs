using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DrawingBoard.Resources;
using Microsoft.Phone.Marketplace;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Ink;

namespace DrawingBoard
{
    public partial class App : Application
    {
        /// <summary>
        /// Starting stroke colour. SettingPage reads it and writes it back through DrawColor.
        /// </summary>
        private Color drawColor = DrawingBoard.Common.ConstValue.START_STROKE_COLOR;
        /// <summary>
        /// Held on the App instance, so the stack outlives any single page.
        /// </summary>
        public Stack<Stroke> RemovedStrokes = new Stack<Stroke>();

        /// <summary>
        /// 线条大小
        /// </summary>
        private int drawHeight = DrawingBoard.Common.ConstValue.START_STROKE_SIZE;
        /// <summary>
        /// SettingPage writes the same size to DrawHeight and DrawWidth but reads back only
        /// DrawHeight, so the two are expected to stay equal.
        /// </summary>
        public int DrawHeight
        {
            get
            {
                return drawHeight;
            }
            set
            {
                drawHeight = value;
            }
        }

        /// <summary>
        /// 线条宽度
        /// </summary>
        private int drawWidth = DrawingBoard.Common.ConstValue.START_STROKE_SIZE;
        public int DrawWidth
        {
            get
            {
                return drawWidth;
            }
            set
            {
                drawWidth = value;
            }
        }

        /// <summary>
        /// 是否trial版本
        /// </summary>
        public bool IsTrial { get; set; }        
        /// <summary>
        /// 线条颜色
        /// </summary>
        public Color DrawColor
        {
            get
            {
                return drawColor;
            }
            set
            {
                drawColor = value;
            }
        }
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            // Subscribed before the rest of initialization so that failures raised from here on
            // also reach the handler.
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            // Must follow InitializePhoneApplication, because RootFrame is null until then. The
            // mapper from the XAML resources resolves the short "/DrawBoard" URIs used by the
            // pages.
            RootFrame.UriMapper = Resources["UriMapper"] as UriMapper;
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            LicenseInformation lic = new LicenseInformation();
            // Read only in Launching, so the value is set once per launch.
            IsTrial = lic.IsTrial();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();              
            }
            else
            {
                // Marked handled so the failure does not turn into an unhandled exception.
                e.Handled = true;
                // The message is escaped because it becomes a query-string value. ErrorPage reads
                // it back under the same "ErrorMessage" key.
                RootFrame.Navigate(new System.Uri("/Views/ErrorPage.xaml?ErrorMessage=" + System.Uri.EscapeDataString(e.Exception.Message), System.UriKind.Relative));
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Only shows the message. e.Handled is left unset, so the runtime's default handling
            // still follows.
            System.Windows.MessageBox.Show(e.ExceptionObject.Message);
        }
        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // The constructor calls this, and the flag makes any repeat call a no-op.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += new NavigationFailedEventHandler(RootFrame_NavigationFailed);

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
