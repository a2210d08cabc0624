/*
 * Checks the app's shipped content by loading it as the app does. Each DrumType value's sample is
 * loaded from Samples and read back through the private samples dictionary, and each must be
 * 16-bit mono 44100 Hz. Each preset file under Data must read back with its own name and sixteen
 * enabled beats. The class runs in the Audio collection because loading samples touches audio
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace MyDrummer.Model.Tests
{
    [Collection(AudioCollection.Name)]
    public class ContentTests
    {
        [Fact]
        public void EveryShippedSampleLoadsAsAppLoadsIt()
        {
            // App.Application_Launching: new Drums("Samples"), then LoadSample for each drum.
            var drums = new Drums("Samples");
            foreach (DrumType drum in Enum.GetValues(typeof(DrumType)))
                drums.LoadSample(drum);

            // The private samples field is read by reflection; if Drums renames it, GetField
            // returns null and the test fails here.
            var field = typeof(Drums).GetField("samples", BindingFlags.NonPublic | BindingFlags.Instance);
            var samples = (Dictionary<DrumType, Sample>)field.GetValue(drums);

            // The count is fixed at ten, so it has to match the number of drums the loop above
            // loads.
            Assert.Equal(10, samples.Count);
            Assert.All(samples.Values, sample =>
            {
                // A null entry would mean a sample failed to load, since Sample.Load returns null
                // for a missing file.
                Assert.NotNull(sample);
                Assert.Equal(1, sample.NumberOfChannels);
                Assert.Equal(44100, sample.SampleRate);
                Assert.Equal(16, sample.BitsPerSample);
            });
        }

        [Fact]
        public void EveryPresetThatMainPageCopiesReadsBackWithItsNameAndSixteenBeats()
        {
            var presets = new[]
            {
                "New Pattern", "16 Beat", "Cuban", "Disco", "Electric Pop", "Heavy Metal", "Hard Rock",
                "Metronome", "Punk", "Reggae", "Samba", "Shuffle", "Slow Rock"
            };

            foreach (var name in presets)
            {
                // As App.OpenPattern reads the copy in Presets\.
                var pattern = new Pattern();
                // The presets are read from Data under the test output directory, so the preset
                // files must be copied there by the build.
                using (var reader = new BinaryReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Data", name))))
                    pattern.Read(reader);

                Assert.Equal(name, pattern.Name);
                Assert.Equal(16, pattern.Length);
                // Counting enabled beats checks that the stored length reached the beats, since in
                // a 16-beat pattern all sixteen are enabled.
                Assert.Equal(16, pattern.Beats.Count(b => b.Enabled));
            }
        }
    }
}
