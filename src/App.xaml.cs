using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyDrummer.Model;
using System.IO;
using System.IO.IsolatedStorage;

namespace MyDrummer
{
    public partial class App : Application
    {
        private bool phoneApplicationInitialized = false;
        private Drums drums;

        public Drums Drums
        {
            get { return drums; }
        }

        public bool FirstLaunch { get; set; }
        public IdleDetectionMode OriginalIdleMode { get; set; }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // XNA timer
            ApplicationLifetimeObjects.Add(new XnaFrameworkDispatcher(TimeSpan.FromMilliseconds(50)));

            // Obscuring (a call or the lock screen) silences playback and restores the idle mode,
            // since Deactivated does not fire for it.
            RootFrame.Obscured += RootFrame_Obscured;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // While debugging the screen lock is turned off; Launching then records Disabled
                // as the original mode, so EnableScreenLock never turns the lock back on.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

            // Set a first launch flag
            FirstLaunch = true;
        }

        /// <summary>
        /// Returns false both when a folder is missing and when the store cannot be opened, so
        /// callers cannot tell the two apart.
        /// </summary>
        public bool IsolatedStorageIsPrepared()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists("Presets") && storage.DirectoryExists("User"))
                        return true;
                    else
                        return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creating both folders is idempotent, so it is harmless to call this on every launch.
        /// </summary>
        public bool PrepareIsolatedStorage()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists("Presets"))
                        storage.CreateDirectory("Presets");
                    if (!storage.DirectoryExists("User"))
                        storage.CreateDirectory("User");
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites Presets\\name with the bundled Data\\name; FileMode.Create truncates any
        /// earlier copy.
        /// </summary>
        public bool CopyToIsolatedStorage(string resourceName)
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string srcFile = string.Format("Data\\{0}", resourceName);
                    string dstFile = string.Format("Presets\\{0}", resourceName);

                    // GetResourceStream returns null for a missing resource, and the resulting
                    // exception is caught below and reported as false.
                    var source = Application.GetResourceStream(new Uri(srcFile, UriKind.Relative));
                    using (var destination = new IsolatedStorageFileStream(dstFile, FileMode.Create, storage))
                    {
                        source.Stream.CopyTo(destination);
                    }
                    source.Stream.Close();
                    source = null;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing file still returns true and leaves the current pattern untouched, so true does
        /// not mean anything was loaded.
        /// </summary>
        public bool OpenPattern(string fullName)
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(fullName))
                    {
                        using (IsolatedStorageFileStream istream = store.OpenFile(fullName, FileMode.Open, FileAccess.Read))
                        {
                            // The pattern is replaced before reading; if the read throws, drums
                            // keeps a partly filled pattern.
                            drums.Pattern = new Pattern();
                            BinaryReader reader = new BinaryReader(istream);
                            drums.Pattern.Read(reader);
                            reader.Close();
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves only to User\\ under the pattern name, so patterns with the same name overwrite
        /// each other.
        /// </summary>
        public bool SavePattern()
        {
            if (drums == null)
                return false;

            if ((drums.Pattern == null))
                return false;

            if (string.IsNullOrEmpty(drums.Pattern.Name))
                return false;

            string fileName = "User\\" + drums.Pattern.Name;

            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The old file is removed first; if the write then fails, the earlier save is
                    // lost.
                    if (store.FileExists(fileName))
                        store.DeleteFile(fileName);

                    using (IsolatedStorageFileStream istream = store.CreateFile(fileName))
                    {
                        BinaryWriter writer = new BinaryWriter(istream);
                        drums.Pattern.Write(writer);
                        writer.Close();
                    }
                }

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deleting a file that does not exist counts as success.
        /// </summary>
        public bool DeleteFile(string fullName)
        {
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(fullName))
                    {
                        store.DeleteFile(fullName);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void DisableScreenLock()
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
        }

        public void EnableScreenLock()
        {
            // Restores whatever mode Launching or Activated recorded.
            PhoneApplicationService.Current.UserIdleDetectionMode = OriginalIdleMode;
        }

        private void RootFrame_Obscured(object sender, ObscuredEventArgs e)
        {
            if (drums != null)
                drums.KillSound();

            PhoneApplicationService.Current.UserIdleDetectionMode = OriginalIdleMode;
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Recorded before anything can disable idle detection, so the user's setting can be
            // restored later.
            OriginalIdleMode = PhoneApplicationService.Current.UserIdleDetectionMode;

            // Load the drum sounds into memory
            if (drums == null)
            {
                // Runs on a fresh launch and, from Activated, after tombstoning; the null check
                // keeps the samples from being loaded twice.
                drums = new Drums("Samples");
                drums.LoadSample(DrumType.ClosedHiHat);
                drums.LoadSample(DrumType.OpenHiHat);
                drums.LoadSample(DrumType.RideCymbal);
                drums.LoadSample(DrumType.CrashCymbal);
                drums.LoadSample(DrumType.Snare);
                drums.LoadSample(DrumType.HiTom);
                drums.LoadSample(DrumType.MidTom);
                drums.LoadSample(DrumType.LowTom);
                drums.LoadSample(DrumType.RimSHot);
                drums.LoadSample(DrumType.Bass);
            }
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // After tombstoning the process state is gone and Launching does not run, so Drums is
            // rebuilt here as at launch.
            if (drums == null)
                Application_Launching(sender, null);
            OriginalIdleMode = PhoneApplicationService.Current.UserIdleDetectionMode;
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            if (drums != null)
                drums.KillSound();

            PhoneApplicationService.Current.UserIdleDetectionMode = OriginalIdleMode;
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            if (drums != null)
                drums.KillSound();

            PhoneApplicationService.Current.UserIdleDetectionMode = OriginalIdleMode;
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
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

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
