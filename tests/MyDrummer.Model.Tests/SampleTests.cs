/*
 * Checks that Sample.Load gives null for a missing file, and that Sample.GetWaveStream writes a
 * correct 44-byte PCM WAV header for a given data size.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace MyDrummer.Model.Tests
{
    public class SampleTests
    {
        [Fact]
        public void LoadOfAMissingFileReturnsNull()
        {
            Assert.Null(Sample.Load("NoSuchFolder\\NoSuchSample.wav"));
        }

        [Fact]
        public void GetWaveStreamWritesThe44ByteHeaderForTheDataSize()
        {
            Sample.GetWaveStream(1000, out MemoryStream stream);
            var bytes = stream.ToArray();

            // The stream comes back rewound to 0, ready for a reader.
            Assert.Equal(0, stream.Position);
            // 44 header bytes plus 1000 data bytes.
            Assert.Equal(1044, bytes.Length);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(bytes, 0, 4));
            // The RIFF size counts everything after its first 8 bytes: 1044 - 8 = 1036.
            Assert.Equal(1036, BitConverter.ToInt32(bytes, 4));
            Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(bytes, 8, 8));
            Assert.Equal(16, BitConverter.ToInt32(bytes, 16));
            // Format 1 is uncompressed PCM, followed by one channel.
            Assert.Equal(1, BitConverter.ToInt16(bytes, 20));
            Assert.Equal(1, BitConverter.ToInt16(bytes, 22));
            Assert.Equal(44100, BitConverter.ToInt32(bytes, 24));
            // The byte rate is 44100 samples a second times 2 bytes each, which is 88200.
            Assert.Equal(88200, BitConverter.ToInt32(bytes, 28));
            Assert.Equal(2, BitConverter.ToInt16(bytes, 32));
            Assert.Equal(16, BitConverter.ToInt16(bytes, 34));
            Assert.Equal("data", Encoding.ASCII.GetString(bytes, 36, 4));
            Assert.Equal(1000, BitConverter.ToInt32(bytes, 40));
        }
    }
}
