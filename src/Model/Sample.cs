/*
 * Reads and writes RIFF WAVE audio in memory. Load parses the header fields of a packaged WAV file
 * into properties, copies the sample bytes into Data, then rewinds and builds a SoundEffect from
 * the whole file; any exception makes it return null. GetWaveStream builds a zero-filled stream
 * holding a 44-byte header for 16-bit mono 44100 Hz PCM, ready for the caller to fill with
 * samples.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace MyDrummer.Model
{
    public class Sample
    {

        #region Fields and properties
        public int RiffSize { get; set; }
        public int FormatSize { get; set; }
        public short CompressionCode { get; set; }
        public short NumberOfChannels { get; set; }
        public int SampleRate { get; set; }
        public int AverageBytesPerSecond { get; set; }
        public short BlockAlign { get; set; }
        public short BitsPerSample { get; set; }
        public int DataSize { get; set; }
        public byte[] Data { get; set; }

        /// <summary>
        /// SoundEffect object based on the data
        /// </summary>
        public SoundEffect Effect { get; set; }

        /// <summary>
        /// For playback
        /// </summary>
        public SoundEffectInstance Instance { get; set; }

        #endregion

        #region Constructors

        public Sample()
        {
        }
        #endregion

        #region Wav-handling
        public static Sample Load(string filename)
        {

            try
            {
                //Riff header and stuff; see http://wiki.audacityteam.org/wiki/WAV for more information
                Sample sample = new Sample();
                Stream stream = TitleContainer.OpenStream(filename);
                stream.Seek(0, SeekOrigin.Begin);
                BinaryReader r = new BinaryReader(stream);

                // ReadChars(4) consumes the four-byte chunk tags without checking them, so a file
                // with another tag is still parsed by position.
                r.ReadChars(4);

                sample.RiffSize = r.ReadInt32();

                r.ReadChars(4);
                r.ReadChars(4);

                sample.FormatSize = r.ReadInt32();
                sample.CompressionCode = r.ReadInt16();
                sample.NumberOfChannels = r.ReadInt16();
                sample.SampleRate = r.ReadInt32();
                sample.AverageBytesPerSecond = r.ReadInt32();
                sample.BlockAlign = r.ReadInt16();
                sample.BitsPerSample = r.ReadInt16();
                // The fields are read in a fixed order, so DataSize is taken from the bytes
                // directly after this tag.
                r.ReadChars(4);

                //Actual data
                sample.DataSize = r.ReadInt32();
                sample.Data = r.ReadBytes(sample.DataSize);

                // Reading the data left the position at the end, and SoundEffect.FromStream needs
                // the complete file from its RIFF header.
                stream.Seek(0, SeekOrigin.Begin);

                sample.Effect = SoundEffect.FromStream(stream);

                // Closing the reader also closes the underlying stream.
                r.Close();
                return sample;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void GetWaveStream(int dataSize,out MemoryStream stream)
        {
            Encoding enc = Encoding.UTF8;
            // The header is 44 bytes: eleven fields of 4 or 2 bytes. For example, dataSize 88200
            // (one second) gives a stream of 88244 bytes.
            stream = new MemoryStream(new byte[dataSize + 44]);

            //Wav header
            int riffSize = dataSize + 36;
            int subchunk1Size = 16; // PCM
            short subchunk1Type = 1;// PCM
            short numberOfChannels = 1; // mono
            int sampleRate = 44100;
            // 44100 samples per second × 2 bytes × 1 channel = 88200 bytes per second.
            int byteRate = 44100 * 2; // SampleRate * bytes per sample
            short blockAlign = 2;   // bytes per sample * channels
            short bitsPerSample = 16;

            stream.Write(enc.GetBytes("RIFF"), 0, 4);
            stream.Write(BitConverter.GetBytes(riffSize), 0, 4);
            stream.Write(enc.GetBytes("WAVE"), 0, 4);
            stream.Write(enc.GetBytes("fmt "), 0, 4);
            stream.Write(BitConverter.GetBytes(subchunk1Size), 0, 4);
            stream.Write(BitConverter.GetBytes(subchunk1Type), 0, 2);
            stream.Write(BitConverter.GetBytes(numberOfChannels), 0, 2);
            stream.Write(BitConverter.GetBytes(sampleRate), 0, 4);
            stream.Write(BitConverter.GetBytes(byteRate), 0, 4);
            stream.Write(BitConverter.GetBytes(blockAlign), 0, 2);
            stream.Write(BitConverter.GetBytes(bitsPerSample), 0, 2);
            stream.Write(enc.GetBytes("data"), 0, 4);
            stream.Write(BitConverter.GetBytes(dataSize), 0, 4);

            // Only the header is written, so every byte from offset 44 on stays zero until the
            // caller writes samples there.
            stream.Seek(0, SeekOrigin.Begin);
        }
        #endregion
    }
}
