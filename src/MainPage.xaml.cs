using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.IO;
using System.Collections.ObjectModel;
using MyDrummer.Model;
using MyDrummer.View;
using System.Collections.Generic;

namespace MyDrummer
{
    public partial class MainPage : PhoneApplicationPage
    {
        #region Constructor
        public MainPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Fields and Properties

        //reference to pattern - presets are mostly here
        private Drums drums = (Application.Current as App).Drums;

        //app's preset
        ObservableCollection<StorageObject> presets;

        //User's own patterns
        ObservableCollection<StorageObject> users;

        //Currently selected object - for UI usage
        StorageObject selectedObject = null;

        #endregion

        #region Overrides
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);


            //Check if the isolated storage is prepared and prepare if necessary
            CreateInitialFilesAndDirectories();

            //Update the patterns   
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //Load presets

                string[] names = isolatedStorage.GetFileNames("Presets\\*");

                // Both lists are rebuilt from storage every time the page is shown, so patterns
                // saved or deleted on other pages show up on return.
                presets = new ObservableCollection<StorageObject>();

                foreach (string name in names)
                {
                    //construct a object
                    StorageObject obj = new StorageObject();

                    //name
                    obj.Name = name;

                    //Full name (with path)
                    obj.FullName = "Presets\\" + name;

                    // Presets are marked read-only and users' patterns are writeable. Delete is
                    // reached only through the user list.
                    obj.IsWriteable = false;

                    //Creation time

                    var creationTimeOffset = isolatedStorage.GetCreationTime("Presets\\" + name);

                    var time = creationTimeOffset.ToLocalTime();

                    // The date text depends on the culture's ToString format. The first three
                    // space-separated parts are kept, for example "1/2/2012 3:04:05 PM" gives
                    // "1/2/2012 3:04:05 PM". A format with fewer parts, such as "2.1.2012 15:04:05",
                    // keeps them all.
                    var split = time.ToString().Split(' ');

                    obj.CreationTime = string.Join(" ", split, 0, Math.Min(3, split.Length));

                    obj.Type = StorageType.File;

                    presets.Add(obj);
                }

                PresetListBox.ItemsSource = presets;


                //Load users

                names = isolatedStorage.GetFileNames("User\\*");

                users = new ObservableCollection<StorageObject>();

                foreach (string name in names)
                {
                    //construct a object
                    StorageObject obj = new StorageObject();

                    //name
                    obj.Name = name;

                    //Full name (with path)
                    obj.FullName = "User\\" + name;

                    obj.IsWriteable = true;

                    //Creation time

                    var creationTimeOffset = isolatedStorage.GetCreationTime("User\\" + name);

                    var time = creationTimeOffset.ToLocalTime();

                    var split = time.ToString().Split(' ');

                    obj.CreationTime = string.Join(" ", split, 0, Math.Min(3, split.Length));

                    obj.Type = StorageType.File;

                    users.Add(obj);

                }

                UserListBox.ItemsSource = users;
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        ///  Handles the back button if confirm delete is shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the delete overlay is up, Back closes it and stays on the page instead of
            // leaving.
            if (DeleteConfirm.Visibility == Visibility.Visible)
            {
                DeleteConfirm.Visibility = Visibility.Collapsed;
                UserListBox.IsEnabled = true;

                e.Cancel = true;
              
            }

            base.OnBackKeyPress(e);
        }
        #endregion

        #region File handling

        /// <summary>
        /// Creates the initial files on first run
        /// </summary>
        private void CreateInitialFilesAndDirectories()
        {

            //First check if the initial files are created
            //Do nothing if they are

            if ((Application.Current as App).IsolatedStorageIsPrepared())
                return;

            (Application.Current as App).PrepareIsolatedStorage();

            //New pattern
            CopyToIsolatedStorage("New Pattern");
            // These preset names are copied into the Presets folder only once, when
            // IsolatedStorageIsPrepared first reports false.
            CopyToIsolatedStorage("16 Beat");
            CopyToIsolatedStorage("Cuban");
            CopyToIsolatedStorage("Disco");
            CopyToIsolatedStorage("Electric Pop");
            CopyToIsolatedStorage("Heavy Metal");
            CopyToIsolatedStorage("Hard Rock");
            CopyToIsolatedStorage("Metronome");
            CopyToIsolatedStorage("Punk");
            CopyToIsolatedStorage("Reggae");
            CopyToIsolatedStorage("Samba");
            CopyToIsolatedStorage("Shuffle");
            CopyToIsolatedStorage("Slow Rock");
        }


        /// <summary>
        /// Copies the specified pattern into the Presets directory
        /// </summary>
        /// <param name="patternName"></param>
        private void CopyToIsolatedStorage(string patternName)
        {
            (Application.Current as App).CopyToIsolatedStorage(patternName);
        }


        /// <summary>
        /// Tries to load the file into the pattern.
        /// Navigates to page afterwards.
        /// </summary>
        /// <param name="obj"></param>
        private void OpenPattern(StorageObject obj)
        {
            // Only one object carries IsSelected at a time; the previous one is cleared before the
            // new one is marked.
            if (selectedObject != null)
                selectedObject.IsSelected = false;

            obj.IsSelected = true;
            selectedObject = obj;

            // The app navigates to the editor only if the pattern loaded; a failed open leaves
            // this page unchanged.
            bool succeeded = (Application.Current as App).OpenPattern(obj.FullName);

            if (succeeded)
            {
                NavigationService.Navigate(new Uri("/Pages/PatternWrite.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// deletes a object
        /// </summary>
        private void DeleteObject()
        {
            // This relies on selectedObject having been set by the Hold handler; the list entry is
            // dropped only if the file was actually deleted.
            bool succeeded = (Application.Current as App).DeleteFile(selectedObject.FullName);

            if (succeeded)
            {
                users.Remove(selectedObject);
                selectedObject = null;
            }
        }
        #endregion

        #region UI Event Handlers

        /// <summary>
        /// On doubletap on "system's"  pattern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PresetListBox_DoubleTap(object sender, GestureEventArgs e)
        {
            if (PresetListBox.SelectedItem != null)
            {
                var obj = PresetListBox.SelectedItem as StorageObject;
                OpenPattern(obj);

                // Clearing the selection lets a second double tap on the same item fire again.
                PresetListBox.SelectedItem = null;
            }
        }

        /// <summary>
        /// On doubletap on user's pattern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserListBox_DoubleTap(object sender, GestureEventArgs e)
        {
            if (UserListBox.SelectedItem != null)
            {
                StorageObject obj = UserListBox.SelectedItem as StorageObject;

                OpenPattern(obj);

                UserListBox.SelectedItem = null;
            }
        }

        /// <summary>
        /// On hold on StorageObjectView - starts delete proccess
        /// (user directory)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StorageObjectView_Hold(object sender, GestureEventArgs e)
        {
            StorageObjectView view = sender as StorageObjectView;

            StorageObject obj = view.DataContext as StorageObject;

            selectedObject = obj;

            // The user list is locked while the confirmation is shown, so the target cannot change
            // under the dialog.
            UserListBox.IsEnabled = false;

            DeleteConfirm.ObjectText = selectedObject.Name;

            DeleteConfirm.SetValue(VisibilityProperty, Visibility.Visible);
        }

        void EnableLists(bool isEnabled)
        {
            PresetListBox.IsEnabled = isEnabled;
            UserListBox.IsEnabled = isEnabled;
        }

        #region Delete process
        /// <summary>
        /// Throws out the delete confirmation overlay and 
        /// starts the actual delete process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteConfirmView_Yes(object sender, RoutedEventArgs e)
        {
            DeleteObject();

            EnableLists(true);
            
            DeleteConfirm.Visibility = Visibility.Collapsed;
        }
       

        /// <summary>
        /// Cancels the delete process and throves out the overlay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteConfirmView_No(object sender, RoutedEventArgs e)
        {
            // Clearing the selection on cancel means a later Yes cannot delete a stale object.
            selectedObject = null;

            EnableLists(true);

            DeleteConfirm.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Cancels the delete progress when 
        /// deleteconfirm overlay is showing and 
        /// user goes to new pivot item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PivotItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DeleteConfirm.Visibility = Visibility.Collapsed;
            UserListBox.IsEnabled = true;
        }

        #endregion

        /// <summary>
        /// On click of storageobjectview. Opens the pattern
        /// bound to the view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StorageObjectView_Select(object sender, MouseButtonEventArgs e)
        {
            StorageObjectView view = sender as StorageObjectView;

            StorageObject obj = view.DataContext as StorageObject;

            OpenPattern(obj);
        }

        /// <summary>
        /// Reset DeletePhases when changing the selected pivot item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the pivot item cancels any pending delete and unlocks both lists.
            selectedObject = null;
            DeleteConfirm.Visibility = Visibility.Collapsed;
            EnableLists(true);
        }
        #endregion
 
    }
}
