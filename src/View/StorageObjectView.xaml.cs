/*
 * A list entry that shows a stored item's file name and creation time and raises Select when it is
 * clicked. Each dependency property has a change callback that copies the new value into a named
 * element from the XAML, so both binding and direct setting update the display. The Selected
 * property swaps the background and text colours to mark the chosen entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MyDrummer.Model;

namespace MyDrummer.View
{
    public partial class StorageObjectView : UserControl
    {
        public StorageObjectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callback copies every new value into TextFileName.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = 
            DependencyProperty.Register("FileName", typeof(String), typeof(StorageObjectView),
            new PropertyMetadata(OnFileNamePropertyChange));

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> Select = delegate { };

        public String FileName
        {
            get { return (String)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        private static void OnFileNamePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast always succeeds, because the property is registered only on
            // StorageObjectView.
            StorageObjectView ctrl = d as StorageObjectView;
            ctrl.TextFileName.Text = (String)e.NewValue;
        }

        public static readonly DependencyProperty CreationTimeProperty =
            DependencyProperty.Register("CreationTime", typeof(String), typeof(StorageObjectView),
            new PropertyMetadata(OnCreationTimePropertyChange));

        public String CreationTime
        {
            get { return (String)GetValue(CreationTimeProperty); }
            set { SetValue(CreationTimeProperty, value); }
        }

        private static void OnCreationTimePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StorageObjectView ctrl = d as StorageObjectView;
            ctrl.TextCreationTime.Text = (String)e.NewValue;
        }

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(StorageType), typeof(StorageObjectView),
            new PropertyMetadata(OnTypePropertyChange));

        public StorageType Type
        {
            get { return (StorageType)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        private static void OnTypePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StorageObjectView ctrl = d as StorageObjectView;
            ctrl.Type = (StorageType)e.NewValue;
        }

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(bool), typeof(StorageObjectView),
            new PropertyMetadata(OnSelectedPropertyChange));

        public bool Selected
        {
            get { return (bool)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }

        /// <summary>
        /// Selected entries get a dark gray background with black text. Others get a black
        /// background with white text. New brushes are made on every change.
        /// </summary>
        private static void OnSelectedPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StorageObjectView ctrl = d as StorageObjectView;
            bool enabled = (bool)e.NewValue;

            if (enabled)
            {
                ctrl.ControlRoot.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Colors.DarkGray));
                
                ctrl.TextFileName.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
                ctrl.TextCreationTime.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
            }
            else
            {
                ctrl.ControlRoot.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Colors.Black));
                ctrl.TextFileName.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.White));
                ctrl.TextCreationTime.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.White));
            }
        }

        /// <summary>
        /// Passes the original mouse arguments on, with this control as the sender.
        /// </summary>
        private void Open_Click(object sender, MouseButtonEventArgs e)
        {
            Select(this, e);
        }
    }
}
