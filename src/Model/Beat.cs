/*
 * Holds one step of a drum pattern: a list of notes in which each note's list position equals the
 * DrumType value it was built from. SetNote and Read both rely on that mapping from position to
 * drum. Enabled and IsSelected raise PropertyChanged so that bound views update. Write stores Id,
 * Enabled, the note count and then each note's flag through Note.Write. Read takes the values back
 * in the same order, rebuilds the notes and recomputes each drum from its position, because the
 * stream holds no drum values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace MyDrummer.Model
{
    public class Beat : INotifyPropertyChanged
    {
        #region Public Fields

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Fields

        /// <summary>
        /// New beats start enabled; only Read or the Enabled setter changes this.
        /// </summary>
        private bool enabled = true;
        private bool isSelected;

        #endregion

        #region Properties

        public int Id { get; set; }

        public List<Note> Notes { get; set; }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Notes stays null with this constructor until Read assigns it, so SetNote and Wipe need
        /// Read to run first.
        /// </summary>
        public Beat()
        {
        }

        public Beat(int id)
        {
            Id = id;
            Notes = new List<Note>(10);

            // Builds ten slots, one per DrumType value 0 to 9, all empty, so Notes[i].Drum is
            // always (DrumType)i.
            for (var i = 0; i < 10; i++)
            {
                var note = new Note();
                note.Drum = (DrumType)i;
                note.HasNote = false;
                Notes.Add(note);
            }
        }

        public void SetNote(DrumType drum)
        {
            var i = (int)drum;
            // Toggles rather than sets, so tapping the same drum twice clears the note; for
            // example, drum value 3 flips Notes[3].
            Notes[i].HasNote = !Notes[i].HasNote;
        }

        public void Wipe()
        {
            foreach (var note in Notes)
                note.HasNote = false;
        }

        #endregion

        #region Private Methods

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// The field order here must match Read exactly, because nothing in the stream marks where
        /// each field starts.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write(Enabled);
            writer.Write(Notes.Count);

            foreach (var note in Notes)
                note.Write(writer);
        }

        public void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Enabled = reader.ReadBoolean();
            var count = reader.ReadInt32();
            Notes = new List<Note>(count);

            for (var i = 0; i < count; i++)
            {
                var note = new Note();
                // The drum comes from the position in the list, not from the stream; the third
                // flag read becomes drum value 2.
                note.Drum = (DrumType)i;
                note.HasNote = reader.ReadBoolean();
                Notes.Add(note);
            }
        }

        #endregion
    }
}
