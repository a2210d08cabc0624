/*
 * A notification box with two dependency properties. MessageText is copied into the TextMessage
 * block, and Error chooses the colours of MessageBorder. Static change callbacks push each new
 * value onto the named child elements directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MyDrummer.View
{
    public partial class SystemMessage
    {
        #region Dependency Properties

        /// <summary>
        /// The metadata gives only a callback, so the default is null and the callback runs only
        /// when the value changes.
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText",
                typeof(string),
                typeof(SystemMessage),
                new PropertyMetadata(OnMessageTextPropertyChange));

        /// <summary>
        /// The default is false, and the callback runs only on a change, so setting false while the
        /// value is already false leaves the brushes as they are.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error",
                typeof(bool),
                typeof(SystemMessage),
                new PropertyMetadata(OnErrorPropertyChange));

        #endregion

        #region Dependency Properties

        public string MessageText
        {
            get => (string)GetValue(MessageTextProperty);
            set => SetValue(MessageTextProperty, value);
        }

        private static void OnMessageTextPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SystemMessage;
            // The text is written straight into the child TextBlock; nothing binds to MessageText.
            control.TextMessage.SetValue(TextBlock.TextProperty, (string)e.NewValue);
        }

        public bool Error
        {
            get => (bool)GetValue(ErrorProperty);
            set => SetValue(ErrorProperty, value);
        }

        private static void OnErrorPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SystemMessage;
            var error = (bool)e.NewValue;

            if (error)
            {
                // An opaque dark red is used for both the border and the background, so the border
                // blends into the fill.
                control.MessageBorder.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Color.FromArgb(255, 128, 64, 64)));
                control.MessageBorder.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(255, 128, 64, 64)));
            }
            else
            {
                control.MessageBorder.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Colors.Green));
                control.MessageBorder.SetValue(Border.BackgroundProperty, new SolidColorBrush(Colors.Green));
            }
        }

        #endregion

        public SystemMessage()
        {
            InitializeComponent();
        }
    }
}
