using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MyDrummer.View
{
    public partial class ImageButton : UserControl
    {
        #region Properties and Constructor

        #region Properties

        /// <summary>
        /// Provides a Click event handler for the ImageButton.
        /// Is called after the Button animation completed.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> Click;

        /// <summary>
        /// Provides a Preview event handler for the ImageButton.
        /// Is called after the MouseLeftButtonUp and before the Button
        /// animation starts.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> PreAnimationClick;

        /// <summary>
        /// The arguments of the tap that started the press animation, handed on to Click.
        /// </summary>
        private MouseButtonEventArgs clickArgs;

        /// <summary>
        /// Provides a dependency property description for the ImageSource.
        /// Obtains the url used for the image Source.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(string), typeof(ImageButton),
                                        new PropertyMetadata(OnImageSourcePropertyChange));

        /// <summary>
        /// Provides a dependency property description for the Enabled property.
        /// Determines whether the button reacts to input.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(ImageButton),
                                        new PropertyMetadata(OnEnabledPropertyChange));

        /// <summary>
        /// Gets or sets the image source of the image to display
        /// for this button.
        /// </summary>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Event handler of the ImageSourceProperty 
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnImageSourcePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast uses "as", so this handler assumes it is only registered for ImageButton
            // instances; any other owner would give a null and throw on first use.
            ImageButton ib = d as ImageButton;

            // The new value is prefixed with "..", so an ImageSource of "/Images/play.png" becomes
            // the relative URI "../Images/play.png".
            string uriString = string.Format("..{0}", (string)e.NewValue);

            BitmapImage image = new BitmapImage(new Uri(uriString, UriKind.Relative));

            ib.ButtonImage.SetValue(Image.SourceProperty, image);
        }

        /// <summary>
        /// Gets or sets the Enabled property. 
        /// </summary>
        public bool Enabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }


        /// <summary>
        /// Event handler of the EnabledPropertyChange
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnEnabledPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageButton ib = d as ImageButton;

            bool isEnabled = (bool)e.NewValue;

            // Writing Enabled back from its own change callback repeats the same value, so the
            // property system raises no further change for it.
            ib.Enabled = isEnabled;

            // A disabled button is drawn at half opacity and stops taking hits, so no tap reaches
            // ButtonRoot_MouseLeftButtonUp.
            if (isEnabled)
            {
                ib.ButtonImage.SetValue(Image.OpacityProperty, 1.0);
                ib.SetValue(Image.IsHitTestVisibleProperty, true);
            }
            else
            {
                ib.ButtonImage.SetValue(Image.OpacityProperty, 0.5);
                ib.SetValue(Image.IsHitTestVisibleProperty, false);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageButton()
        {
            InitializeComponent();

            // Enabled starts as true so that a fresh button is fully opaque and hit-testable
            // before any binding sets it.
            Enabled = true;

            // Changes to the built-in IsEnabled are copied into Enabled, so disabling the control
            // through either property dims it the same way.
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(ImageButton_IsEnabledChanged);
            SizeChanged += new SizeChangedEventHandler(ImageButton_SizeChanged);
        }


        /// <summary>
        /// Event handler for SizeChanged.
        /// Width and Height properties and the animation values are readjusted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ImageButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var size = e.NewSize;

            ButtonImage.Width = size.Width;
            ButtonImage.Height = size.Height;

            // The press animation shrinks the image to three quarters of the current size, so a
            // 100 x 80 button animates to 75 x 60. The values are refreshed on every resize so the
            // animation always starts from the real size.
            WidthAnimation.SetValue(DoubleAnimation.FromProperty, ButtonImage.Width);
            WidthAnimation.SetValue(DoubleAnimation.ToProperty, ButtonImage.Width * 0.75);

            HeightAnimation.SetValue(DoubleAnimation.FromProperty, ButtonImage.Height);
            HeightAnimation.SetValue(DoubleAnimation.ToProperty, ButtonImage.Height * 0.75);
        }


        /// <summary>
        /// Syncs the Enabled property if button has changed his IsEnabled state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ImageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Enabled = IsEnabled;
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handler for MouseLeftButtonUp.
        /// Throws the event and runs the animation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The Enabled check guards against a tap that arrives while hit testing is still on.
            if(Enabled)
            {
                // PreAnimationClick is raised before the storyboard starts, so its handlers run
                // while the press animation plays.
                if (PreAnimationClick != null)
                    PreAnimationClick(this, e);
                clickArgs = e;
                ClickStory.Begin();
            }
        }


        /// <summary>
        /// Handler for ClickStory Completed event.
        /// Throws the event on story completion.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickStory_Completed(object sender, EventArgs e)
        {

            // When PreAnimationClick has subscribers, Click is never raised; the two events
            // exclude each other, and any PreAnimationClick handler suppresses Click.
            if (PreAnimationClick != null)
            {
                return; //If PreAnimationClick was used throw out
            }

            if (Click != null)
            {
                // Click handlers receive the arguments of the tap that started the animation.
                Click(this, clickArgs);
            }
        }
        #endregion

    }
}
