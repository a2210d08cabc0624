/*
 * An image button whose picture, size and enabled look are set through dependency properties.
 * ImageSource becomes a relative bitmap URI, and Size sets the image's width and height to the
 * same value. When Enabled is false, the image is drawn at half opacity and hit testing is turned
 * off. The framework's IsEnabled is copied into Enabled, and a left-button release raises Click
 * only while Enabled is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MyDrummer.View
{
    public partial class TitleButton : UserControl
    {
        public TitleButton()
        {
            InitializeComponent();
            // The default for a bool property is false, and the callback runs only when the value
            // changes. Setting true here applies full opacity and turns hit testing on.
            Enabled = true;
            // Keeps Enabled in step with the framework's IsEnabled.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(TitleButton_IsEnabledChanged);
        }

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(String), typeof(TitleButton),
            new PropertyMetadata(OnImageSourcePropertyChange));

        public event EventHandler<MouseButtonEventArgs> Click = delegate { };

        public String ImageSource
        {
            get { return (String)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        private static void OnImageSourcePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TitleButton ctrl = d as TitleButton;
            // A value such as "/Icons/play.png" becomes "../Icons/play.png".
            String uri = String.Format("..{0}", (String)e.NewValue);
            BitmapImage bmp = new BitmapImage(new Uri(uri, UriKind.Relative));
            ctrl.ButtonImage.SetValue(Image.SourceProperty, bmp);
        }

        public static readonly DependencyProperty SizeProperty = 
            DependencyProperty.Register("Size", typeof(Double), typeof(TitleButton),
            new PropertyMetadata(OnSizePropertyChange));

        public Double Size
        {
            get { return (Double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        private static void OnSizePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TitleButton ctrl = d as TitleButton;
            // The image is always square.
            ctrl.ButtonImage.Width = (Double)e.NewValue;
            ctrl.ButtonImage.Height = (Double)e.NewValue;
        }

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(TitleButton),
            new PropertyMetadata(OnEnabledPropertyChange));

        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        private static void OnEnabledPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TitleButton ctrl = d as TitleButton;
            bool enabled = (bool)e.NewValue;

            ctrl.Enabled = enabled;
            if (enabled)
            {
                ctrl.ButtonImage.SetValue(UIElement.OpacityProperty, 1.0);
                ctrl.SetValue(UIElement.IsHitTestVisibleProperty, true);
            }
            else
            {
                // With hit testing off, a disabled button gets no mouse-up events at all.
                ctrl.ButtonImage.SetValue(UIElement.OpacityProperty, 0.5);
                ctrl.SetValue(UIElement.IsHitTestVisibleProperty, false);
            }
        }

        private void TitleButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Enabled = this.IsEnabled;
        }

        private void ButtonRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Click starts with an empty handler, so the Enabled check is what decides whether it
            // fires.
            if (Enabled && Click != null)
            {
                Click(this, e);
            }
        }
    }
}
