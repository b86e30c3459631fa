using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Scheduler;
using TileUpdaterLibrary;
using System.Threading.Tasks;

namespace LockTemp
{
    public partial class App : Application
    {
        /// <summary>
        /// The scheduler identifies the agent by this name, and Find, Add and Remove all use it, so
        /// a task registered under any other name is not replaced or removed here.
        /// </summary>
        private const string LIVE_TILE_PERIODIC_AGENT_NAME = "LiveTileScheduledTaskAgent";

        //=============================

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        //----------------

        private bool phoneApplicationInitialized = false;
        /// <summary>
        /// This is non-null only while an update is in progress, and isUpdating reads it as the
        /// busy flag.
        /// </summary>
        private static TileUpdater m_tileUpdater = null;

        /// Constructor for the Application object.
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;
            // The order matters: InitializeComponent loads App.xaml, InitializePhoneApplication
            // creates RootFrame, and InitializeLanguage then dereferences RootFrame, which would
            // still be null if the last two were swapped.
            InitializeComponent();
            InitializePhoneApplication();
            InitializeLanguage();
         
            //-------------
            // Show graphics profiling information while debugging.
            //-------------
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }

        //----------------------------------------
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        //----------------------------------------
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {

        }

        //----------------------------------------
        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        //----------------------------------------
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {

        }

        //----------------------------------------
        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        //----------------------------------------
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {

        }

        //----------------------------------------
        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        //----------------------------------------
        private void Application_Closing(object sender, ClosingEventArgs e)
        {

        }

        //----------------------------------------
        // Code to execute if a navigation fails
        //----------------------------------------
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // No handling happens without a debugger, so a failed navigation is otherwise ignored
            // here.
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Handled is never set, so outside the debugger the exception stays unhandled and the
            // application is terminated.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // This guard makes a second call a no-op, so handlers are never subscribed twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is set only on the first completed navigation, which keeps the splash
            // screen up until a page can render.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Handle reset requests for clearing the backstack
            RootFrame.Navigated += CheckForResetNavigation;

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

        /// <summary>
        /// A Reset navigation only arms a one-shot handler, and the stack is cleared on the
        /// navigation that follows it.
        /// </summary>
        private void CheckForResetNavigation(object sender, NavigationEventArgs e)
        {
            // If the app has received a 'reset' navigation, then we need to check
            // on the next navigation to see if the page stack should be reset
            if (e.NavigationMode == NavigationMode.Reset)
                RootFrame.Navigated += ClearBackStackAfterReset;
        }

        /// <summary>
        /// The handler unsubscribes before checking the mode, so it runs at most once per reset,
        /// even when it returns without clearing.
        /// </summary>
        private void ClearBackStackAfterReset(object sender, NavigationEventArgs e)
        {
            // Unregister the event so it doesn't get called again
            RootFrame.Navigated -= ClearBackStackAfterReset;

            // Only clear the stack for 'new' (Forward) and 'refresh' navigations
            if (e.NavigationMode != NavigationMode.New && e.NavigationMode != NavigationMode.Refresh)
                return;

            // For UI consistency, clear the entire page stack
            while (RootFrame.RemoveBackEntry() != null)
            {
                // RemoveBackEntry returns null once the back stack is empty, so the loop body is
                // empty because the removal is the work.
                ; // do nothing
            }
        }

        #endregion

        // Initialize the app's font and flow direction as defined in its local resource file.
        //
        // To ensure that the font of your application is aligned with its supported languages and that the
        // FlowDirection for each of those languages follows its traditional direction, ResourceLanguage
        // and ResourceFlowDirection should be initialized in each resx file to match these values with that
        // file's culture. For example:
        //
        // AppResources.es-ES.resx
        //    ResourceLanguage's value should be "es-ES"
        //    ResourceFlowDirection's value should be "LeftToRight"
        //
        // AppResources.ar-SA.resx
        //     ResourceLanguage's value should be "ar-SA"
        //     ResourceFlowDirection's value should be "RightToLeft"
        //
        // For more info on localizing Windows Phone apps see http://go.microsoft.com/fwlink/?LinkId=262072.
        //
        private void InitializeLanguage()
        {
            // Both values come from the resx strings for the current culture, and a bad language
            // code or a flow direction other than a FlowDirection member throws here.
            try
            {
                // Set the font to match the display language defined by the
                // ResourceLanguage resource string for each supported language.
                //
                // Fall back to the font of the neutral language if the Display
                // language of the phone is not supported.
                //
                // If a compiler error is hit then ResourceLanguage is missing from
                // the resource file.
                RootFrame.Language = XmlLanguage.GetLanguage(LockTemp.Resources.AppResources.ResourceLanguage);

                // Set the FlowDirection of all elements under the root frame based
                // on the ResourceFlowDirection resource string for each
                // supported language.
                //
                // If a compiler error is hit then ResourceFlowDirection is missing from
                // the resource file.
                FlowDirection flow = (FlowDirection)Enum.Parse(typeof(FlowDirection), LockTemp.Resources.AppResources.ResourceFlowDirection);
                RootFrame.FlowDirection = flow;
            }
            catch
            {
                // If an exception is caught here it is most likely due to either
                // ResourceLangauge not being correctly set to a supported language
                // code or ResourceFlowDirection is set to a value other than LeftToRight
                // or RightToLeft.

                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                // The exception is rethrown after the break, so a misconfigured resource still
                // stops startup.
                throw;
            }
        }

        /// <summary>
        /// This reports whether the device's application working-set limit is below the threshold.
        /// </summary>
        private bool isLowMemDevice()
        {
            // It stays false when the property is absent, so such devices count as not low-memory.
            bool ret = false;
            try
            {
                // as of mango it is no longer acceptable to ignore the lack of presence of the property. it will
                // crash your app when it finds that AND the OS is >= MANGO!
                var applicationWorkingSetLimit = (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("ApplicationWorkingSetLimit");
                // 94371840 is 90 × 1024 × 1024.
                if (applicationWorkingSetLimit < 94371840)
                {
                    ret = true;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // this happens on 710 emulator (and perhaps real 710 too, dunno)
            }
            return ret;
        }

        /// <summary>
        /// While location is enabled, this keeps the periodic agent registered and runs one tile
        /// update unless another is already in progress. It returns Invalid when location is off or
        /// an update is already running.
        /// </summary>
        public static async Task<TileUpdater.Result> UpdateAgentAndTile(SharedPreferences prefs)
        {
            if (prefs.LocationEnabled)
            {
                // The agent is re-registered on every call, even when the update below is skipped.
                StartPeriodicAgent();
                if (!isUpdating())
                {
                    m_tileUpdater = new TileUpdater(prefs);
                    await m_tileUpdater.Update();
                    // The field is cleared before returning so isUpdating reports false once the
                    // result is available, and the local copy keeps the finished updater for
                    // reading LatestResult.
                    var temp = m_tileUpdater;
                    m_tileUpdater = null;
                    return temp.LatestResult;
                }
            }
            else
            {
                StopPeriodicAgent();
            }
            // This is reached both when location is disabled and when an update was already in
            // progress.
            return TileUpdater.Result.Invalid;
        }

        public static bool isUpdating()
        {
            return null != m_tileUpdater;
        }

        /// <summary>
        /// Starts the periodic task
        private static void StartPeriodicAgent()
        {
            // ScheduledActionService.Add can throw InvalidOperationException, which is swallowed
            // so callers continue without an agent.
            try
            {
                // instance the periodic task
                PeriodicTask periodicTask = new PeriodicTask(LIVE_TILE_PERIODIC_AGENT_NAME);
                // show name of the periodic task on the error screen of background tasks if it is healthy task
                periodicTask.Description = LockTemp.Resources.AppResources.IDST_LOCK_TEMP_AGENT_NAME;
                // if the task already exists, remove it first and add fresh
                if (null != ScheduledActionService.Find(periodicTask.Name))
                {
                    // An existing registration under the same name is removed first, so Add
                    // registers a fresh task instead of failing on the duplicate name.
                    StopPeriodicAgent();
                }
                // otherwise add this instance
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException e)
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Stops the periodic task
        private static void StopPeriodicAgent()
        {
            try
            {
                // Remove throws when no task with this name exists, and every exception is
                // swallowed, so stopping an unregistered agent does nothing.
                ScheduledActionService.Remove(LIVE_TILE_PERIODIC_AGENT_NAME);
            }
            catch (Exception e)
            {
                // Do nothing.
            }
        }

         // ---------------------------------------------------------------------------------------
    }
}
