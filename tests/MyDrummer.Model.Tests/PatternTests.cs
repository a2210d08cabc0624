/*
 * Round-trips a Pattern through Write and Read on a MemoryStream, the way the app saves a pattern
 * and reopens it. It runs for a 16-beat and a 12-beat pattern and compares name, length, tempo,
 * the enabled beats and every note.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MyDrummer.Model.Tests
{
    public class PatternTests
    {
        [Theory]
        [InlineData(16)]
        [InlineData(12)]
        public void WriteThenReadGivesBackTheWholePattern(short length)
        {
            var saved = new Pattern("My Groove", length) { Tempo = 140 };
            saved.Beats[0].SetNote(DrumType.Bass);
            saved.Beats[0].SetNote(DrumType.ClosedHiHat);
            saved.Beats[6].SetNote(DrumType.Snare);
            // length - 1 puts a note on the last enabled beat, which is 15 or 11.
            saved.Beats[length - 1].SetNote(DrumType.RimSHot);

            var file = new MemoryStream();
            saved.Write(new BinaryWriter(file));
            // Rewinds the stream so Read starts at the first byte Write produced.
            file.Position = 0;
            // As App.OpenPattern does: a fresh pattern reads the file.
            var opened = new Pattern();
            opened.Read(new BinaryReader(file));

            Assert.Equal("My Groove", opened.Name);
            Assert.Equal(length, opened.Length);
            Assert.Equal(140, opened.Tempo);
            // Read must consume exactly the bytes Write produced, leaving nothing unread.
            Assert.Equal(file.Length, file.Position);
            Assert.Equal(saved.Beats.Select(b => b.Enabled), opened.Beats.Select(b => b.Enabled));
            Assert.Equal(Notes(saved), Notes(opened));
        }

        private static string[] Notes(Pattern pattern)
        {
            // Only enabled beats are compared, so notes past Length do not affect the result.
            return pattern.Beats.Where(b => b.Enabled)
                .SelectMany(b => b.Notes.Select(n => b.Id + ":" + n.Drum + "=" + n.HasNote)).ToArray();
        }
    }
}
