/*
 * Holds one drum pattern: a name, a step count and a tempo, plus a list of sixteen beats of which
 * only the first Length are enabled. The Name, Length and Tempo setters raise PropertyChanged, and
 * Length also shows or hides the last four beats. Write stores the header and then each enabled
 * beat. Read rebuilds the beat list from the stored length before reading beats, so both methods
 * must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace MyDrummer.Model
{
    public class Pattern : INotifyPropertyChanged
    {
        // Constants
        public const double SAMPLE_RATE = 44100;
        public const double BITS_PER_SAMPLE = 16;
        public const int DEFAULT_LENGTH = 16;

        // Private data
        private string name;
        private int length;
        private int tempo = 180;

        //Public properties
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        // nbr of steps in a pattern
        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
                OnLengthChanged();
                NotifyPropertyChanged("Length");
            }
        }

        // Tempo in BPM
        public int Tempo
        {
            get { return tempo; }
            set
            {
                tempo = value;
                NotifyPropertyChanged("Tempo");
            }
        }

        // Bytes of PCM per beat, set when the pattern is mixed
        public int BeatSize { get; set; }

        // Series of beats
        public List<Beat> Beats { get; set; }

        // Lazy populated buffer (for playback)
        public byte[] Buffer { get; set; }

        // Constructor
        public Pattern()
        {
            // The name goes straight into the field, so no Name change is raised; the Length
            // setter runs while Beats is still null, so OnLengthChanged returns early and
            // InitializePattern then builds the beats.
            name = "NewPattern";
            Length = DEFAULT_LENGTH;
            Tempo = 180;

            InitializePattern();
        }

        public Pattern(string patternName, Int16 length)
        {
            name = patternName;
            Length = length;
            Tempo = 180;

            InitializePattern();
        }

        // Public methods
        public void SelectBeat(int beatId)
        {
            foreach (Beat beat in Beats)
            {
                beat.IsSelected = false;
            }

            // Every beat is cleared first so at most one stays selected; a beatId outside 0 to 15
            // makes the list indexer throw after the others are already cleared.
            Beats[beatId].IsSelected = true;
        }

        public void Wipe()
        {
            foreach (Beat beat in Beats)
            {
                beat.Wipe();
            }
        }

        // Persistence methods
        public void Write(BinaryWriter writer)
        {
            writer.Write(name);
            writer.Write(length);
            writer.Write(tempo);

            // Disabled beats are skipped, so a 12-step pattern writes only beats 0 to 11 after the
            // header.
            foreach (Beat beat in Beats)
            {
                if (beat.Enabled)
                    beat.Write(writer);
            }
        }

        public void Read(BinaryReader reader)
        {
            name = reader.ReadString();
            length = reader.ReadInt32();
            tempo = reader.ReadInt32();

            // Builds fresh beats from the length just read, so the enabled set matches what Write
            // emitted; the fields are set directly, so no change events fire.
            InitializePattern();

            foreach (Beat beat in Beats)
            {
                if (beat.Enabled)
                    beat.Read(reader);
            }
        }

        // Private methods
        void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        void InitializePattern()
        {
            Beats = new List<Beat>(DEFAULT_LENGTH);

            // Initialize beats
            for (int i = 0; i < DEFAULT_LENGTH; i++)
            {
                Beat beat = new Beat(i);

                // With length 12, beats 12 to 15 are created disabled; the list always holds
                // DEFAULT_LENGTH entries whatever the length.
                if (i >= length)
                    beat.Enabled = false;

                Beats.Add(beat);
            }
        }

        void OnLengthChanged()
        {
            if (Beats == null)
                return;

            // Only indices 12 to 15 are touched: they are enabled only when length is exactly 16,
            // so length 12 hides them and beats 0 to 11 keep their state.
            bool isFullLength = length == DEFAULT_LENGTH;

            // Hide suffix beats
            for (int i = 12; i < DEFAULT_LENGTH; i++)
            {
                Beats[i].Enabled = isFullLength;
            }
        }

        // INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
