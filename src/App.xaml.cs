using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PeopleGroup.ViewMode;
using PeopleGroup.Util;
using Microsoft.Phone.Marketplace;

namespace PeopleGroup
{
    public partial class App : Application
    {
        /// <summary>
        /// Created at startup and not read anywhere in this class.
        /// </summary>
        LicenseInformation licenseInfo = new LicenseInformation();

        /// <summary>
        /// Shared view model instance; the same object the pages obtain through CreateInstance, so
        /// groups loaded here are what they bind to.
        /// </summary>
        GroupViewMode gvm = GroupViewMode.CreateInstance();
        /// <summary>
        /// Ends the app by throwing an exception that the unhandled-exception handler recognises
        /// and returns from without breaking into the debugger.
        /// </summary>
        public static void Quit()
        {
            // Wrapping in exception because it's an unexpected way to shut 
            // down the app, and prevents WP Developer Tools from reporting it
            // as a crash
            throw new QuitException();
        }
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            InitializeComponent();

            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Loads the stored groups on a fresh launch, before any page reads GroupList.
            gvm.GetGroups();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // After reactivation the shared instance may still hold its groups; they are reloaded
            // only when GroupList is null, so in-memory edits are not overwritten.
            if (gvm.GroupList == null)
            {
                gvm.GetGroups();
            }
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Groups are saved on both deactivation and closing, because only one of the two
            // events fires when the app leaves the foreground.
            IsoUtil.SaveGroups();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            IsoUtil.SaveGroups();
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Quit() uses this exception to end the app, so it is ignored rather than treated as a
            // fault.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }

            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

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

        /// <summary>
        /// Thrown only by Quit(); nested so the handler can tell it apart from real failures.
        /// </summary>
        class QuitException : Exception
        {
            public QuitException()
            {
                // Do nothing
            }
        }
    }
}
