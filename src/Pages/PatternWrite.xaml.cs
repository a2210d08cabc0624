/*
 * Page for editing a drum pattern, built on the app-wide Drums model, which serves as the data
 * context for every panel. On the first navigation it creates a pattern if there is none, then
 * runs the setup steps through a Loader. The title bar buttons switch between four panels: Player,
 * DrumSet, Options and Saver. Each switch stops sound, enables one panel, disables the rest and
 * animates the enabled panel in. Playback start, pause and stop turn the screen lock off and back
 * on around the Drums calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using MyDrummer.Model;
using MyDrummer.View;
using Drums = MyDrummer.Model.Drums;
using Image = System.Windows.Controls.Image;

namespace MyDrummer.Pages
{
    public partial class PatternWrite : PhoneApplicationPage
    {
        /// <summary>
        /// This is the shared Drums instance held by App, so edits made here are seen by the rest
        /// of the app.
        /// </summary>
        private readonly Drums drums = (Application.Current as App).Drums;
        /// <summary>
        /// OnNavigatedTo runs every time the page is shown; this flag makes the setup run only
        /// once.
        /// </summary>
        private bool firstRun = true;

        public PatternWrite()
        {
            InitializeComponent();
        }

        #region Initialization

        private void LoadControls()
        {
            // Set busy during setup; EnableControls clears it as the last step.
            drums.IsBusy = true;

            TitleBar.DataContext = drums;
            // UI controls
            Player.IsEnabled = false;
            // Every panel stays disabled until EnableControls turns on Player.
            DrumSet.IsEnabled = false;
            Options.IsEnabled = false;
            Saver.IsEnabled = false;

            Player.DataContext = drums;
            Options.DataContext = drums;
            Saver.DataContext = drums;
            DrumSet.DataContext = drums;
        }

        private void LoadPattern()
        {
            DrumPattern.DataContext = drums;
            // Selects the first beat so that the pattern opens with a beat selected.
            drums.SelectBeat(0);
            // Hide the loading screen
            LoadingText.SetValue(Image.VisibilityProperty, Visibility.Collapsed);
            DrumPattern.Visibility = Visibility.Visible;
        }

        private void EnableControls()
        {
            // Player is the panel that starts out active.
            TitleBar.IsEnabled = true;
            Player.IsEnabled = true;
            EnableUiControl(Player);
            drums.IsBusy = false;
        }

        #endregion

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Run once
            if (!firstRun)
                return;

            // A new pattern
            if (drums.Pattern == null)
                drums.Pattern = new Pattern("New Pattern", Pattern.DEFAULT_LENGTH);

            // Start and run this code on the loader
            var loader = new Loader();
            // These are pushed in reverse of the setup order (controls, pattern, enable), which is
            // the order a last-in-first-out Actions collection would run them in; changing the
            // push order changes that.
            loader.Actions.Push(EnableControls);
            loader.Actions.Push(LoadPattern);
            loader.Actions.Push(LoadControls);
            loader.Start();

            // Cleared only after the loader starts, so a later navigation back to the page skips
            // setup.
            firstRun = false;
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);

            // Leaving the page stops sound and restores the screen lock through KillSound.
            KillSound();
        }

        private void EnableUiControl(UserControl control)
        {
            // Stopped first because the target of an active storyboard can't be changed; it is
            // then pointed at the control by name and replayed.
            EnableStory.Stop();
            EnableStory.SetValue(Storyboard.TargetNameProperty, control.Name);
            EnableStory.Begin();
        }

        #region Events

        private void btnAddBeatNote(object sender, System.Windows.RoutedEventArgs e)
        {
            // XNA audio played from a Silverlight app needs FrameworkDispatcher.Update to be
            // pumped before a sample plays.
            FrameworkDispatcher.Update();
            var btn = sender as Button;
            // The button's Tag holds the drum number as text; for example, Tag "2" becomes
            // DrumType 2. A Tag that isn't numeric makes Parse throw.
            var type = int.Parse(btn.Tag.ToString());
            var drumtype = (DrumType)type;
            drums.SetNote(drums.CurrentBeat, drumtype);
            drums.PlaySample(drumtype);
        }

        private void DrumSet_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DrumSet raises this event with the drum value itself as the sender, not a control,
            // so the cast unboxes it directly.
            var type = (DrumType)sender;
            drums.SetNote(drums.CurrentBeat, type);
            drums.PlaySample(type, (float)drums.Volume);
        }

        /// <summary>
        /// Restores the screen lock and silences playback; every panel switch and leaving the page
        /// go through here.
        /// </summary>
        private void KillSound()
        {
            (Application.Current as App).EnableScreenLock();
            drums.KillSound();
        }

        private void PlayButton_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each panel switch follows the same pattern: stop sound, enable exactly one panel and
            // animate it in.
            KillSound();
            Saver.IsEnabled = false;
            DrumSet.IsEnabled = false;
            Options.IsEnabled = false;
            Player.IsEnabled = true;
            EnableUiControl(Player);

            // Opening the player resets the selection to the first beat.
            drums.SelectBeat(0);
        }

        private void EditButton_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            KillSound();
            Options.IsEnabled = false;
            Player.IsEnabled = false;
            Saver.IsEnabled = false;
            DrumSet.IsEnabled = true;
            EnableUiControl(DrumSet);
        }

        private void TimingButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            KillSound();
            DrumSet.IsEnabled = false;
            Player.IsEnabled = false;
            Saver.IsEnabled = false;
            Options.IsEnabled = true;
            EnableUiControl(Options);
        }

        private void SaveButton_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            KillSound();
            Options.IsEnabled = false;
            Player.IsEnabled = false;
            DrumSet.IsEnabled = false;
            Saver.IsEnabled = true;
            EnableUiControl(Saver);
        }

        /// <summary>
        /// The screen lock is off while playing so the device doesn't lock during playback; pause
        /// and stop turn it back on.
        /// </summary>
        private void Player_Start(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (Application.Current as App).DisableScreenLock();
            drums.Start();
        }

        private void Player_Pause(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (Application.Current as App).EnableScreenLock();
            drums.Pause();
        }

        private void Player_Stop(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (Application.Current as App).EnableScreenLock();
            drums.Stop();
        }

        private void DrumPattern_BeatClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var control = sender as BeatView;
            // Each BeatView's DataContext is its Beat, whose Id is passed to SelectBeat.
            var beat = control.DataContext as Beat;
            drums.SelectBeat(beat.Id);
        }

        private void Saver_Save(object sender, System.Windows.RoutedEventArgs e)
        {
            // Save the pattern
            var savesuccess = (Application.Current as App).SavePattern();

            // Show saved message
            if (savesuccess)
            {
                NoticeText.MessageText = "Pattern saved.";
                NoticeText.SetValue(SystemMessage.ErrorProperty, false);
            }
            else
            {
                // SavePattern reports only success or failure, so the text can't give the exact
                // cause.
                NoticeText.MessageText = "The pattern could not be saved. Please check for invalid characters.";
                NoticeText.SetValue(SystemMessage.ErrorProperty, true);
            }
            NoticeText.Visibility = Visibility.Visible;

            // When NoticeStory completes, NoticeStory_Completed hides the message again.
            NoticeStory.Begin();
        }

        private void NoticeStory_Completed(object sender, System.EventArgs e)
        {
            NoticeText.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
