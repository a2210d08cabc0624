/*
 * Drum picker that collapses itself and disables its drum list when the control is disabled.
 * Clicks on drum images or image buttons are re-raised as its own Click event, with the chosen
 * DrumType passed as the sender instead of the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MyDrummer.Model;

namespace MyDrummer.View
{
    public partial class DrumSet : UserControl
    {
        public event EventHandler<MouseButtonEventArgs> Click;

        public DrumSet()
        {
            InitializeComponent();
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(DrumSet_IsEnabledChanged);
        }

        void DrumSet_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            if (isEnabled)
            {
                this.Visibility = Visibility.Visible;
                DrumList.IsEnabled = true;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                DrumList.IsEnabled = false;
            }

        }

        private void Drum_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var image = sender as Image;
            // The image Tag holds the drum's numeric id as text; for example, "2" is parsed to 2
            // and cast to the DrumType with value 2.
            var id = int.Parse(image.Tag.ToString());
            var drum = (DrumType)id;

            if (Click != null)
                Click(drum, e);
        }

        private void ImageButton_Click(object sender, MouseButtonEventArgs e)
        {
            var button = sender as ImageButton;
            // Here the DataContext is itself the DrumType, so no parsing is needed.
            var drum = (DrumType)button.DataContext;
            if (Click != null)
                Click(drum, e);
        }
    }
}
