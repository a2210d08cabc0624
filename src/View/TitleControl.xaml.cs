/*
 * A title bar of four buttons. Each tap enlarges the tapped button to size 72, shrinks the others
 * to 40 and then raises the matching event for the page. Enabling or disabling the control carries
 * over to ButtonList through IsEnabledChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MyDrummer.View
{
    public partial class TitleControl
    {
        #region Global Events

        public event EventHandler<MouseButtonEventArgs> Play;
        public event EventHandler<MouseButtonEventArgs> Edit;
        /// <summary>
        /// Timing takes RoutedEventArgs, so the MouseButtonEventArgs passed to it still fits,
        /// because it derives from RoutedEventArgs.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Timing;
        public event EventHandler<MouseButtonEventArgs> Save;

        #endregion

        public TitleControl()
        {
            InitializeComponent();
            // Hooked here so that ButtonList follows the control's own enabled state.
            IsEnabledChanged += TitleControl_IsEnabledChanged;
        }

        private void TitleControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ButtonList.IsEnabled = (bool)e.NewValue;
        }

        private void EditButton_Click(object sender, MouseButtonEventArgs e)
        {
            // The sizes are updated before the event is raised, so the highlight changes even if a
            // handler throws.
            SetSize(sender);
            Edit?.Invoke(sender, e);
        }

        private void PlayButton_Click(object sender, MouseButtonEventArgs e)
        {
            SetSize(sender);
            Play?.Invoke(sender, e);
        }

        private void TimingButton_Click(object sender, MouseButtonEventArgs e)
        {
            SetSize(sender);
            Timing?.Invoke(sender, e);
        }

        private void SaveButton_Click(object sender, MouseButtonEventArgs e)
        {
            SetSize(sender);
            Save?.Invoke(sender, e);
        }

        private void SetSize(object button)
        {
            var tappedButton = button as TitleButton;
            foreach (var listItem in ButtonList.Items)
            {
                // The items are expected to be ListBoxItem wrappers; any other item type makes
                // this cast throw.
                var item = (ListBoxItem)listItem;
                if (item.Content is not TitleButton btn)
                    continue;

                // For example, tapping Save sets Save to 72 and Play, Edit and Timing to 40; a
                // sender that isn't a TitleButton leaves every button at 40.
                btn.Size = btn != tappedButton ? 40 : 72;
            }
        }
    }
}
