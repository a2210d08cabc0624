using System;
using System.Windows;
using System.Windows.Controls;

namespace MyDrummer.View
{
    public partial class DeleteConfirmView : UserControl
    {
        // Dependency properties
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register("TitleText", typeof(string), typeof(DeleteConfirmView),
                new PropertyMetadata(new PropertyChangedCallback(OnTitleTextPropertyChange)));
        /// <summary>
        /// Text shown in the second text block, under the title; the change callback copies each
        /// new value straight into ObjectTextBlock.
        /// </summary>
        public static readonly DependencyProperty ObjectTextProperty =
            DependencyProperty.Register("ObjectText", typeof(string), typeof(DeleteConfirmView),
                new PropertyMetadata(new PropertyChangedCallback(OnObjectTextPropertyChange)));

        /// <summary>
        /// Raised with the clicked button as sender; the view does not hide or close itself, so a
        /// handler has to do that.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Yes;
        public event EventHandler<RoutedEventArgs> No;

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        /// <summary>
        /// The value is pushed into TitleTextBlock only on a change, so the block stays empty until
        /// TitleText is first set.
        /// </summary>
        private static void OnTitleTextPropertyChange(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so d is always a DeleteConfirmView here.
            DeleteConfirmView view = d as DeleteConfirmView;
            view.TitleTextBlock.SetValue(TextBlock.TextProperty, (string)e.NewValue);
        }

        public string ObjectText
        {
            get { return (string)GetValue(ObjectTextProperty); }
            set { SetValue(ObjectTextProperty, value); }
        }

        private static void OnObjectTextPropertyChange(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            DeleteConfirmView view = d as DeleteConfirmView;
            view.ObjectTextBlock.SetValue(TextBlock.TextProperty, (string)e.NewValue);
        }

        // Constructor
        public DeleteConfirmView()
        {
            InitializeComponent();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            if (Yes != null)
                Yes(sender, e);
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            if (No != null)
                No(sender, e);
        }
    }
}
