/*
 * Save panel that collapses when disabled and raises Save when its button is clicked. The button
 * is enabled only while the name box holds text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MyDrummer.Model;

namespace MyDrummer.View
{
    public partial class SaveControl : UserControl
    {
        public event EventHandler<RoutedEventArgs> Save;
        public SaveControl()
        {
            InitializeComponent();
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(SaveControl_IsEnabledChanged);
        }

        void SaveControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            if (isEnabled)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // IsEnabled is checked as well, so a click that reaches this handler while the panel
            // is disabled raises nothing.
            if (IsEnabled && Save != null)
                Save(sender, e);
        }

        private void NameText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box disables the button, but whitespace alone still counts as text and
            // enables it.
            if (string.IsNullOrEmpty(NameText.Text))
                SaveButton.IsEnabled = false;
            else
                SaveButton.IsEnabled = true;
        }
    }
}
