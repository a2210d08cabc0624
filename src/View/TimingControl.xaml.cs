/*
 * Timing panel with no logic beyond visibility: it shows itself when enabled and collapses when
 * disabled, so toggling IsEnabled from outside is what reveals or hides it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MyDrummer.View
{
    public partial class TimingControl : UserControl
    {
        public TimingControl()
        {
            InitializeComponent();
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(TimingControl_IsEnabledChanged);
        }

        void TimingControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            // Collapsed also gives up the panel's layout space.
            if (isEnabled)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }
    }
}
