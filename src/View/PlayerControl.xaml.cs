/*
 * Playback panel whose three buttons follow a SoundState dependency property, and whose button and
 * slider events are forwarded as its own Start, Pause, Stop and VolumeChanged events. A State
 * change enables Start unless playing, Pause only while playing, and Stop unless stopped. The
 * IsEnabledChanged handler reapplies that same layout on re-enabling, and it disables every button
 * and collapses the panel on disabling. Nothing in this control sets State, so the buttons change
 * only when State is set from outside.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Xna.Framework.Audio;

namespace MyDrummer.View
{
    public partial class PlayerControl : UserControl
    {
        public event EventHandler<MouseButtonEventArgs> Start;
        public event EventHandler<MouseButtonEventArgs> Pause;
        public event EventHandler<MouseButtonEventArgs> Stop;
        public event EventHandler<RoutedPropertyChangedEventArgs<double>> VolumeChanged;

        public SoundState State
        {
            get { return (SoundState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// This runs only when the value actually changes. Setting the same State again leaves the
        /// buttons untouched, and until a different value is first set, the buttons keep their
        /// XAML-defined state.
        /// </summary>
        private static void OnStatePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as PlayerControl;
            var newState = (SoundState)e.NewValue;

            switch (newState)
            {
                case SoundState.Stopped:
                    p.StartButton.IsEnabled = true;
                    p.PauseButton.IsEnabled = false;
                    p.StopButton.IsEnabled = false;
                    break;
                case SoundState.Paused:
                    p.StartButton.IsEnabled = true;
                    p.PauseButton.IsEnabled = false;
                    p.StopButton.IsEnabled = true;
                    break;
                case SoundState.Playing:
                    p.StartButton.IsEnabled = false;
                    p.PauseButton.IsEnabled = true;
                    p.StopButton.IsEnabled = true;
                    break;
            }
        }

        public static readonly DependencyProperty StateProperty =
           DependencyProperty.Register("State",
                                        typeof(SoundState),
                                        typeof(PlayerControl),
                                        new PropertyMetadata(new PropertyChangedCallback(OnStatePropertyChange)));
        public PlayerControl()
        {
            InitializeComponent();
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(PlayerControl_IsEnabledChanged);
        }
        
        /// <summary>
        /// Enabling sets the buttons to the layout of the current State, as OnStatePropertyChange
        /// does. Disabling also collapses the panel.
        /// </summary>
        void PlayerControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;

            if (isEnabled)
            {
                this.StartButton.IsEnabled = State != SoundState.Playing;
                this.PauseButton.IsEnabled = State == SoundState.Playing;
                this.StopButton.IsEnabled = State != SoundState.Stopped;
                this.Visibility = Visibility.Visible;
            }
            else
            {
                // This callback does not check IsEnabled, so a State change while the panel is
                // disabled sets button states inside the collapsed panel.
                this.StartButton.IsEnabled = false;
                this.PauseButton.IsEnabled = false;
                this.StopButton.IsEnabled = false;
                this.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The forwarding handlers pass the clicked button as the sender, unlike DrumSet, which
        /// passes the drum.
        /// </summary>
        private void StartButton_Click(object sender, MouseButtonEventArgs e)
        {
            if (Start != null)
                Start(sender, e);
        }

        private void PauseButton_Click(object sender, MouseButtonEventArgs e)
        {
            if (Pause != null)
                Pause(sender, e);
        }

        private void StopButton_Click(object sender, MouseButtonEventArgs e)
        {
            if(Stop != null)
                Stop(sender, e);
        }

        /// <summary>
        /// Every slider movement is forwarded, and the new value is in e.NewValue.
        /// </summary>
        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (VolumeChanged != null)
                VolumeChanged(sender, e);
        }
    }
}
