/*
 * Relays a left-button press on a beat in the pattern as BeatClick and passes the pressed element
 * as the sender, so the page can read that beat's Beat from its DataContext.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace MyDrummer.View
{
    public partial class PatternView
    {
        #region Public Fields

        public event EventHandler<MouseButtonEventArgs> BeatClick;

        #endregion

        public PatternView()
        {
            InitializeComponent();
        }

        #region Private Methods

        private void BeatView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BeatClick?.Invoke(sender, e);
        }

        #endregion
    }
}
