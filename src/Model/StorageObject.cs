/*
 * Describes a stored folder or file, with its short and full name, creation time as text, and
 * selection and write flags. Every property setter stores the value and then raises
 * PropertyChanged under the property's own name, so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace MyDrummer.Model
{
    /// <summary>
    /// Tells a folder entry from a file entry in StorageObject.Type.
    /// </summary>
    public enum StorageType
    {
        Folder,
        File
    }

    public class StorageObject : INotifyPropertyChanged
    {
        private StorageType type;
        private string name;
        private string fullName;
        private string creationTime;
        private bool isSelected;
        private bool isWriteable;

        //Public properties
        public StorageType Type
        {
            get { return type; }
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string FullName
        {
            get { return fullName; }
            set
            {
                fullName = value;
                NotifyPropertyChanged("FullName");
            }
        }

        public string CreationTime
        {
            get { return creationTime; }
            set
            {
                creationTime = value;
                NotifyPropertyChanged("CreationTime");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public bool IsWriteable
        {
            get { return isWriteable; }
            set
            {
                isWriteable = value;
                NotifyPropertyChanged("IsWriteable");
            }
        }

        // INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing while no handler is attached; the setters raise the event even when the new
        /// value equals the old one.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
