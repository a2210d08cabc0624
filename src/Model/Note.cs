/*
 * Holds a single drum slot within a beat: which drum it is and whether it sounds. Every property
 * set raises PropertyChanged so that bound views redraw. Only HasNote is serialized, so the owner
 * must assign Drum after Read; Beat.Read does this from the note's position.
 */
using System.ComponentModel;
using System.IO;

namespace MyDrummer.Model
{
    public class Note : INotifyPropertyChanged
    {
        #region Public Fields

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Fields

        private DrumType drum;
        private bool hasNote;

        #endregion

        #region Properties

        public DrumType Drum
        {
            get => drum;
            set
            {
                drum = value;
                NotifyPropertyChanged("Drum");
            }
        }

        public bool HasNote
        {
            get => hasNote;
            set
            {
                // The setter raises the notification even when the value is unchanged.
                hasNote = value;
                NotifyPropertyChanged("HasNote");
            }
        }

        #endregion

        public Note()
        {
        }

        #region Private Methods

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Writes a single boolean; Drum is not stored, so Beat.Read's count and order decide which
        /// drum each flag belongs to.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(HasNote);
        }

        public void Read(BinaryReader reader)
        {
            HasNote = reader.ReadBoolean();
        }

        #endregion
    }
}
