/*
 * Drives Drums through note editing and through playback on real MonoGame audio. Playback tests
 * write tiny WAV files with WaveFiles, load them and play a pattern at a fast tempo. They read the
 * private beatBuffers and dynamicSound fields by reflection to check the mixed bytes and the
 * stream's lifetime. They wait for beats by pumping FrameworkDispatcher.Update through Pump, and
 * every test that starts sound calls KillSound in finally so the shared audio state is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace MyDrummer.Model.Tests
{
    [Collection(AudioCollection.Name)]
    public class DrumsTests
    {
        // 60 / 1200 s, so a beat lasts 50 ms and a 16-beat pattern plays in 0.8 s.
        private const int FastTempo = 1200;

        [Fact]
        public void SelectBeatMarksOneBeatAndSetNoteTogglesTheCurrentBeatsDrum()
        {
            var drums = new Drums("Samples") { Pattern = new Pattern("Edit", 16) };

            drums.SelectBeat(5);
            drums.SelectBeat(7);

            Assert.Equal(7, drums.CurrentBeat);
            // Selecting beat 7 after beat 5 leaves only beat 7 selected, so SelectBeat clears the
            // previous selection.
            Assert.Equal(new[] { 7 }, drums.Pattern.Beats.Where(b => b.IsSelected).Select(b => b.Id));

            drums.SetNote(drums.CurrentBeat, DrumType.Snare);

            var notes = drums.Pattern.Beats.SelectMany(b => b.Notes.Where(n => n.HasNote).Select(n => (b.Id, n.Drum)));
            Assert.Equal(new[] { (7, DrumType.Snare) }, notes);

            // A second SetNote for the same beat and drum toggles the note off again, leaving the
            // pattern with no notes.
            drums.SetNote(drums.CurrentBeat, DrumType.Snare);

            Assert.DoesNotContain(drums.Pattern.Beats, b => b.Notes.Any(n => n.HasNote));
        }

        [Fact]
        public void StartMixesTheNotesIntoBeatBuffersAndPlaysThemBeatByBeat()
        {
            // Each file holds three samples, far less than a 50 ms beat of 2205 samples, so the
            // rest of every mixed beat stays silent.
            WaveFiles.Write("PlaySamples", DrumType.Snare, 1000, 30000, -30000);
            WaveFiles.Write("PlaySamples", DrumType.Bass, 2000, 10000, -10000);
            var drums = new Drums("PlaySamples");
            drums.LoadSample(DrumType.Snare);
            drums.LoadSample(DrumType.Bass);
            drums.Pattern = new Pattern("Play", 16) { Tempo = FastTempo };
            drums.SetNote(0, DrumType.Snare);
            drums.SetNote(0, DrumType.Bass);
            drums.SetNote(3, DrumType.Snare);

            var heard = new List<int>();
            // Records every CurrentBeat change notification so the order of played beats can be
            // checked afterwards.
            drums.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "CurrentBeat")
                    heard.Add(drums.CurrentBeat);
            };

            try
            {
                drums.Start();

                var buffers = BeatBuffers(drums);
                Assert.Equal(SoundState.Playing, drums.State);
                // Beat 0 sums snare and bass: 1000+2000 is 3000, 30000+10000 clamps to 32767, and
                // -30000-10000 clamps to -32768, followed by silence.
                Assert.Equal(new short[] { 3000, 32767, -32768, 0 }, FirstSamples(buffers[0], 4));
                // Beat 3 has only the snare, so its samples come through unchanged.
                Assert.Equal(new short[] { 1000, 30000, -30000, 0 }, FirstSamples(buffers[3], 4));
                // Beat 1 has no notes, so its buffer is all zero bytes.
                Assert.All(buffers[1].Bytes, b => Assert.Equal(0, b));

                // Eighteen notifications are beats 0 to 15 followed by 0 and 1, which shows the
                // pattern loops. At 50 ms a beat this takes about 0.9 s, well inside the 5 s
                // limit.
                Assert.True(Pump(() => heard.Count >= 18, 5000));
                Assert.Equal(Enumerable.Range(0, 16).Concat(new[] { 0, 1 }), heard.Take(18));
            }
            finally
            {
                // In finally so that a failed assert never leaves the stream playing for the next
                // test in the collection.
                drums.KillSound();
            }
        }

        [Fact]
        public void PauseResumesWithoutMixingAgainAndStopKillSoundOrStartWhilePlayingStartOverFromBeatZero()
        {
            WaveFiles.Write("PauseSamples", DrumType.Snare, 1000);
            var drums = new Drums("PauseSamples");
            drums.LoadSample(DrumType.Snare);
            drums.Pattern = new Pattern("Pause", 16) { Tempo = FastTempo };
            drums.SetNote(0, DrumType.Snare);

            try
            {
                drums.Start();
                Assert.True(Pump(() => drums.CurrentBeat >= 2, 5000));
                // Keeps a reference to the mixed buffer list so the resumed playback can be
                // compared against it.
                var mixed = BeatBuffers(drums);

                drums.Pause();
                var pausedAt = drums.CurrentBeat;

                Assert.Equal(SoundState.Paused, drums.State);
                // Pump returning false means the beat did not move during 300 ms of pumping, about
                // six beats at this tempo.
                Assert.False(Pump(() => drums.CurrentBeat != pausedAt, 300));

                drums.Start();

                Assert.Equal(SoundState.Playing, drums.State);
                // Resuming from Pause reuses the same buffer list instead of mixing again.
                Assert.Same(mixed, BeatBuffers(drums));
                // Playback continues from the beat after the pause rather than from 0.
                Assert.True(Pump(() => drums.CurrentBeat == pausedAt + 1, 5000));

                drums.Stop();

                Assert.Equal(SoundState.Stopped, drums.State);

                drums.Start();

                Assert.Equal(0, drums.CurrentBeat);
                // After Stop, Start begins at beat 0 with freshly mixed buffers.
                Assert.NotSame(mixed, BeatBuffers(drums));
                Assert.True(Pump(() => drums.CurrentBeat == 1, 5000));

                drums.KillSound();

                Assert.Equal(SoundState.Stopped, drums.State);
                // KillSound drops the mixed buffers entirely.
                Assert.Null(BeatBuffers(drums));

                drums.Start();

                Assert.Equal(SoundState.Playing, drums.State);
                Assert.Equal(0, drums.CurrentBeat);
                Assert.True(Pump(() => drums.CurrentBeat == 1, 5000));

                var playing = Stream(drums);
                drums.Start();

                // Starting while already playing disposes the current stream and restarts from
                // beat 0.
                Assert.True(playing.IsDisposed);
                Assert.Equal(SoundState.Playing, drums.State);
                Assert.Equal(0, drums.CurrentBeat);
                Assert.True(Pump(() => drums.CurrentBeat == 1, 5000));
            }
            finally
            {
                drums.KillSound();
            }
        }

        [Fact]
        public void LengthDisablesTheTailAndStartMixesLengthBeatsOfBeatSize()
        {
            var drums = new Drums("Samples") { Pattern = new Pattern("Timing", 16) };
            var pattern = drums.Pattern;

            pattern.Length = 12;

            // Shortening to 12 disables beats 12 to 15 and keeps 0 to 11 enabled.
            Assert.Equal(Enumerable.Range(0, 12), pattern.Beats.Where(b => b.Enabled).Select(b => b.Id));

            pattern.Length = 16;

            Assert.All(pattern.Beats, b => Assert.True(b.Enabled));

            pattern.Length = 12;
            // 60 / 2400 s of 16-bit mono 44100 Hz is 2205 bytes, rounded up to an even 2206.
            pattern.Tempo = 2400;

            try
            {
                drums.Start();

                var buffers = BeatBuffers(drums);
                Assert.Equal(2206, pattern.BeatSize);
                // Only Length beats are mixed, so there are 12 buffers rather than 16.
                Assert.Equal(12, buffers.Count);
                Assert.All(buffers, b => Assert.Equal(2206, b.Bytes.Length));
            }
            finally
            {
                drums.KillSound();
            }
        }

        private static List<BeatBuffer> BeatBuffers(Drums drums)
        {
            // Null after KillSound, as the pause test relies on.
            var field = typeof(Drums).GetField("beatBuffers", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<BeatBuffer>)field.GetValue(drums);
        }

        private static DynamicSoundEffectInstance Stream(Drums drums)
        {
            // Used only to check that Start disposes a stream that is already playing.
            var field = typeof(Drums).GetField("dynamicSound", BindingFlags.NonPublic | BindingFlags.Instance);
            return (DynamicSoundEffectInstance)field.GetValue(drums);
        }

        private static short[] FirstSamples(BeatBuffer buffer, int count)
        {
            // Reads count 16-bit samples from the start of the buffer, two bytes apiece, in the
            // machine's byte order.
            return Enumerable.Range(0, count).Select(i => BitConverter.ToInt16(buffer.Bytes, i * 2)).ToArray();
        }

        /// <summary>
        /// Pumps FrameworkDispatcher.Update, as XnaFrameworkDispatcher does on the phone, until done
        /// holds or the time is up.
        /// </summary>
        private static bool Pump(Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                FrameworkDispatcher.Update();
                Thread.Sleep(5);
            }
            // Checks done once more after the loop, so a condition that becomes true on the last
            // pass still counts.
            return done();
        }
    }
}
