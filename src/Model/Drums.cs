/*
 * Loads drum samples from WAV files and plays single hits, and it also plays a whole pattern as
 * one 16-bit mono stream. To play a pattern, ProcessPattern adds every active note's sample into a
 * single byte buffer, and CreateBeatBuffers cuts that buffer into one array per beat. ProcessPlay
 * queues the first three arrays on a DynamicSoundEffectInstance, and each BufferNeeded event then
 * submits the next array and moves the selected beat forward. Pattern must be set, and every drum
 * used in it must be loaded, before playback starts. The State property is set by Start, Pause,
 * Stop and KillSound; it is kept separately from the stream's own state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace MyDrummer.Model
{
    public class Drums : INotifyPropertyChanged
    {
        /// <summary>
        /// Folder that LoadSample looks in for `&lt;drum name&gt;.wav`.
        /// </summary>
        private String soundPath = String.Empty;
        /// <summary>
        /// Filled only by LoadSample. A drum that is missing here is ignored by PlaySample, but
        /// AddBeat will throw if a pattern note uses it.
        /// </summary>
        private Dictionary<DrumType, Sample> samples;

        /// <summary>
        /// The constructor fills this with DrumType values 0 to 9.
        /// </summary>
        private List<DrumType> drumSet;
        private Pattern pattern;
        private double volume = 0.5;
        private bool isBusy;
        private int currentBeat;
        /// <summary>
        /// State shown to listeners. The stream's own state is read from dynamicSound.State.
        /// </summary>
        private SoundState state;

        /// <summary>
        /// Created by ProcessPlay. It is null before the first play and again after Stop or
        /// KillSound.
        /// </summary>
        private DynamicSoundEffectInstance dynamicSound;
        /// <summary>
        /// One array of Pattern.BeatSize bytes per beat, in beat order.
        /// </summary>
        private List<BeatBuffer> beatBuffers;

        // Beat Counters
        private int beatCount;
        /// <summary>
        /// visibleBeat is the beat shown as selected, and beatCount is the index of the last buffer
        /// submitted. Because three buffers are queued at the start, beatCount runs two beats ahead
        /// of visibleBeat, counted modulo Pattern.Length.
        /// </summary>
        private int visibleBeat;

        /// <summary>
        /// Raised only for Volume, IsBusy, CurrentBeat and State. The DrumSet and Pattern setters
        /// do not raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public List<DrumType> DrumSet
        {
            get { return drumSet; }
            set { drumSet = value; }
        }

        public Pattern Pattern
        {
            get { return pattern; }
            set { pattern = value; }
        }

        public double Volume
        {
            get { return volume; }
            // A running stream does not change at once; it picks up the new volume on the next
            // BufferNeeded.
            set { volume = value; NotifyPropertyChanged("Volume"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            // True while ProcessPlay mixes the pattern and builds the stream.
            set { isBusy = value; NotifyPropertyChanged("IsBusy"); }
        }

        public int CurrentBeat
        {
            get { return currentBeat; }
            set { currentBeat = value; NotifyPropertyChanged("CurrentBeat"); }
        }

        public SoundState State
        {
            get { return state; }
            set { state = value; NotifyPropertyChanged("State"); }
        }

        /// <summary>
        /// There are no listeners yet when State is set here, so the notification reaches no one.
        /// </summary>
        public Drums(String path)
        {
            soundPath = path;
            samples = new Dictionary<DrumType, Sample>();
            drumSet = new List<DrumType>();
            for (int i = 0; i < 10; i++)
            {
                drumSet.Add((DrumType)i);
            }
            State = SoundState.Stopped;
        }

        public void LoadSample(DrumType drumType)
        {
            String path = String.Format("{0}\\{1}.wav",
                this.soundPath, drumType.ToString());
            // Dictionary.Add throws ArgumentException if the same drum is loaded twice.
            samples.Add(drumType, Sample.Load(path));
            
            // Pumps the XNA dispatcher once, which XNA audio expects to be called regularly.
            FrameworkDispatcher.Update();
        }

        /// <summary>
        /// An unloaded drum does nothing. A loaded drum is played at full volume.
        /// </summary>
        public void PlaySample(DrumType drum)
        {
            if (!samples.ContainsKey(drum))
                return;

            // Played through the sample's own instance, so StopSamples can stop it.
            PlaySample(drum, 1.0f);
        }

        public void PlaySample(DrumType drum, float volume)
        {
            if (!samples.ContainsKey(drum))
                return;

            // A separate instance lets this one play at its own volume without touching the shared
            // effect's default playback. It is kept as the sample's Instance, and the one from the
            // previous call is released.
            if (samples[drum].Instance != null)
                samples[drum].Instance.Dispose();
            SoundEffectInstance instance = samples[drum].Effect.CreateInstance();
            samples[drum].Instance = instance;
            instance.Volume = volume;
            instance.Play();
        }

        /// <summary>
        /// Stops only the newest instance of each drum. The pattern stream is not affected.
        /// </summary>
        public void StopSamples()
        {
            foreach (KeyValuePair<DrumType, Sample> kvp in samples)
            {
                // A drum that has not been played yet has no instance.
                if (kvp.Value.Instance != null)
                    kvp.Value.Instance.Stop();
            }
        }

        /// <summary>
        /// Rebuilds the whole stream from the current Pattern and Tempo. Note edits made since the
        /// last call are only heard after this runs again.
        /// </summary>
        public void ProcessPlay()
        {
            IsBusy = true;

            dynamicSound = new DynamicSoundEffectInstance
                ((int)Pattern.SAMPLE_RATE, AudioChannels.Mono);
            dynamicSound.Volume = (float)volume;
            dynamicSound.BufferNeeded +=
                new EventHandler<EventArgs>(dynamicSound_BufferNeeded);

            ProcessPattern();
            CreateBeatBuffers();

            // Fill up the buffers
            dynamicSound.SubmitBuffer(beatBuffers[0].Bytes);
            // beatBuffers has Pattern.Length entries, so these three calls need a pattern of at
            // least three beats.
            dynamicSound.SubmitBuffer(beatBuffers[1].Bytes);
            dynamicSound.SubmitBuffer(beatBuffers[2].Bytes);

            // Start the first beat playing
            visibleBeat = 0;
            // Buffers 0, 1 and 2 are queued, so the next BufferNeeded submits buffer 3.
            beatCount = 2;
            SelectBeat(visibleBeat);
            dynamicSound.Play();
            dynamicSound.Volume = (float)volume;
            IsBusy = false;
        }

        /// <summary>
        /// Play(true) only resumes a stream that already exists; if there is none, it does nothing.
        /// Play(false) mixes and starts the pattern again.
        /// </summary>
        public void Play(bool isResuming)
        {
            // If resuming
            if (isResuming)
            {
                // If something is loaded
                if (dynamicSound != null)
                {
                    // Resume
                    dynamicSound.Play();
                }
            }
            else
            {
                ProcessPlay();
            }
        }

        /// <summary>
        /// A paused stream resumes where it stopped; otherwise the whole pattern is mixed and
        /// played again from beat 0, and a stream still playing is stopped and released first.
        /// </summary>
        public void Start()
        {
            // State is set before the branch, so listeners see Playing even while the pattern is
            // still being mixed.
            State = SoundState.Playing;
            if (dynamicSound == null)
            {
                Play(false);
                return;
            }
            if (dynamicSound.State == SoundState.Paused)
            {
                Play(true);
                return;
            }
            Stop();
            // Stop has just set State to Stopped, so it is set again here.
            State = SoundState.Playing;
            Play(false);
        }

        public void Pause()
        {
            // State becomes Paused even when no stream exists. The stream is paused only if it is
            // actually playing.
            State = SoundState.Paused;
            if (dynamicSound == null)
                return;

            if (dynamicSound.State == SoundState.Playing)
            {
                dynamicSound.Pause();
            }
        }

        /// <summary>
        /// Unlike KillSound, Stop keeps beatBuffers.
        /// </summary>
        public void Stop()
        {
            State = SoundState.Stopped;
            if (dynamicSound == null)
                return;
            
            dynamicSound.Stop();
            // Removing a new delegate still detaches the handler, because delegate equality
            // compares the target and the method.
            dynamicSound.BufferNeeded -=
                new EventHandler<EventArgs>(dynamicSound_BufferNeeded);
            dynamicSound.Dispose();
            dynamicSound = null;
            GC.Collect();
        }

        /// <summary>
        /// Releases both the stream and the beat buffers, then sets State to Stopped.
        /// </summary>
        public void KillSound()
        {
            if (dynamicSound != null)
            {
                dynamicSound.Stop();
                dynamicSound.BufferNeeded -=
                    new EventHandler<EventArgs>(dynamicSound_BufferNeeded);
                dynamicSound.Dispose();
                dynamicSound = null;
            }
            if (beatBuffers != null)
            {
                beatBuffers.Clear();
                beatBuffers = null;
            }
            State = SoundState.Stopped;
            GC.Collect();
        }

        public void WipePattern()
        {
            if (pattern != null)
            {
                pattern.Wipe();
            }
        }

        /// <summary>
        /// Setting CurrentBeat raises a notification, and the pattern also marks the beat as
        /// selected.
        /// </summary>
        public void SelectBeat(int beatId)
        {
            CurrentBeat = beatId;
            if (pattern != null)
            {
                pattern.SelectBeat(beatId);
            }
        }

        public void SetNote(int beatId, DrumType drum)
        {
            if (pattern != null)
            {
                Pattern.Beats[beatId].SetNote(drum);
            }
        }

        /// <summary>
        /// Wraps to the start, so in an 8-beat pattern beat 7 is followed by beat 0. Pattern must
        /// not be null.
        /// </summary>
        public void NextBeat()
        {
            currentBeat++;
            if (currentBeat >= Pattern.Length)
            {
                currentBeat = 0;
            }
            SelectBeat(currentBeat);
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ProcessPattern()
        {
            // For 120 BPM
            // 1-beat = 0.5 second

            // Samplerate 44100
            // Bits per channel 16

            Double baseRate = Pattern.SAMPLE_RATE * 2;
            // At 120 BPM, 60 / 120 = 0.5 s per beat, so bytesPerBeat = 44100.
            Double secondsPerBeat = 60.0 / Pattern.Tempo;
            // baseRate counts bytes per second: two bytes per mono 16-bit sample.
            Double bytesPerBeat = secondsPerBeat * baseRate;
            int beatSize = (int)bytesPerBeat;
            // block align must even out
            if (beatSize % 2 == 1)
            {
                // A beat size of 5292000 / 111 = 47675.67 at 111 BPM truncates to 47675 and is
                // bumped to 47676. This keeps every beat starting on a whole sample.
                beatSize++;
            }

            // Stored on the pattern so CreateBeatBuffers can slice the buffer the same way.
            pattern.BeatSize = beatSize;
            
            // Data bytes only. For example, 8 beats at 120 BPM give 8 * 44100 = 352800 bytes.
            int bufferLength = beatSize * pattern.Length;
            MemoryStream stream;

            // This code treats the first 44 bytes of the returned stream as the WAV header, with
            // the data area after it.
            Sample.GetWaveStream(bufferLength, out stream);

            // Process all beats
            foreach (Beat beat in Pattern.Beats)
            {
                // Only beats within the play length are used.
                if (beat.Id < pattern.Length)
                {
                    // Beats are mixed in turn into the same stream, so samples that overlap simply
                    // add together.
                    AddBeat(beat, beatSize, ref stream);
                }
            }

            // Because the .Read pads out the end of stream with 0x00. The samples play out
            // way to fast. To fix this all we need to do is write a clean data stream.
            MemoryStream stream2 = new MemoryStream(bufferLength);
            BinaryWriter writer = new BinaryWriter(stream2);
            BinaryReader reader = new BinaryReader(stream);
            // Skipping the 44-byte header leaves only raw PCM, which is what SubmitBuffer takes.
            stream.Seek(44, SeekOrigin.Begin);
            while (stream.Position <= stream.Length - 1)
            {
                writer.Write(reader.ReadInt16());
            }
            Pattern.Buffer = stream2.ToArray();
            stream.Seek(0, SeekOrigin.Begin);
            writer.Close();
            reader.Close();
            stream.Close();
        }

        /// <summary>
        /// Beat b covers bytes b*BeatSize up to, but not including, (b+1)*BeatSize. With BeatSize
        /// 44100, beat 2 is bytes 88200 to 132299.
        /// </summary>
        private void CreateBeatBuffers()
        {
            // Create a clean list
            beatBuffers = new List<BeatBuffer>(Pattern.Length);
            for (int beat = 0; beat < Pattern.Length; beat++)
            {
                beatBuffers.Add(new BeatBuffer());
            }

            for (int beat = 0; beat < Pattern.Length; beat++)
            {
                List<byte> buffer = new List<byte>(Pattern.BeatSize);
                int offset = beat * Pattern.BeatSize;
                for (int i = 0; i < Pattern.BeatSize; i++)
                {
                    buffer.Add(Pattern.Buffer[offset + i]);
                }
                beatBuffers[beat].Bytes = buffer.ToArray();
            }
            
            // We don't need the pattern buffer now.
            Pattern.Buffer = null;
            GC.Collect();
        }

        /// <summary>
        /// Each note's sample runs for its full length. A sample longer than one beat spills into
        /// the following beats and stops only near the end of the pattern.
        /// </summary>
        private void AddBeat(Beat beat, long beatSize, ref MemoryStream patternStream)
        {
            // Get all valid notes only.
            List<Note> activeNotes = beat.Notes.Where(n => n.HasNote).ToList();
            // A beat with no notes keeps the data already in the stream.
            if (activeNotes.Count == 0)
                return;

            long offSet = beatSize * beat.Id;
            patternStream.Seek(offSet + 44, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(patternStream);
            BinaryWriter writer = new BinaryWriter(patternStream);

            foreach (Note note in activeNotes)
            {
                DrumType drum = note.Drum;
                // Every note starts again at the beginning of the beat, so notes in the same beat
                // sound together rather than one after another.
                patternStream.Seek(44 + offSet, SeekOrigin.Begin);
                MemoryStream mem = new MemoryStream(samples[drum].Data);
                BinaryReader sampleReader = new BinaryReader(mem);

                // Each pass handles one 16-bit sample, so the loop steps two bytes at a time.
                for (long j = 0; j < mem.Length - 1; j += 2)
                {
                    // Stops once two or fewer bytes remain in the stream, so a sample that reaches
                    // the end of the pattern is cut off there.
                    if (reader.BaseStream.Position >= patternStream.Length - 2)
                        break;
                    short sample = sampleReader.ReadInt16();
                    short pattern = reader.ReadInt16();
                    // A silent sample would not change the sum, so no write is done.
                    if (sample != 0)
                    {
                        short mixed = 0;
                        // short + short is worked out as an int, so overflow can be seen. For
                        // example, 30000 + 10000 = 40000, which is clamped to 32767.
                        if (pattern + sample > Int16.MaxValue)
                        {
                            mixed = Int16.MaxValue;
                        }
                        else if (pattern + sample < Int16.MinValue)
                        {
                            mixed = Int16.MinValue;
                        }
                        else
                        {
                            mixed = (Int16)(pattern + sample);
                        }
                        // The reader and writer share one stream position, and the read moved it
                        // forward two bytes. Moving back makes the write replace the value just
                        // read.
                        patternStream.Seek(-2, SeekOrigin.Current); // move back position.
                        writer.Write(mixed);
                    }
                }
            }
        }

        /// <summary>
        /// For a 4-beat pattern, the first event moves visibleBeat to 1 and submits buffer 3. The
        /// next event moves to beat 2 and submits buffer 0, so the pattern loops.
        /// </summary>
        private void dynamicSound_BufferNeeded(object sender, EventArgs e)
        {
            // The buffer is almost returning to position 0
            // So next beat could be played
            visibleBeat++;
            if (visibleBeat > Pattern.Length - 1)
            {
                visibleBeat = 0;
            }

            // The buffer would normally stop and play the first buffer we have posted
            beatCount++;
            if (beatCount > Pattern.Length - 1)
            {
                beatCount = 0;
            }

            SelectBeat(visibleBeat);
            // Volume changes made during playback are applied here, once per beat.
            dynamicSound.Volume = (float)Volume;
            dynamicSound.SubmitBuffer(beatBuffers[beatCount].Bytes);
        }
    }
}
