using System;
using System.IO;
using System.Text;
using MyDrummer.Model;

namespace MyDrummer.Model.Tests
{
    /// <summary>
    /// Writes the tests' own drum samples: canonical 44-byte-header 16-bit mono 44100 Hz WAV
    /// files in a folder under the output directory, where TitleContainer finds them.
    /// </summary>
    internal static class WaveFiles
    {
        public static void Write(string folder, DrumType drum, params short[] samples)
        {
            var directory = Path.Combine(AppContext.BaseDirectory, folder);
            Directory.CreateDirectory(directory);

            using (var writer = new BinaryWriter(File.Create(Path.Combine(directory, drum + ".wav"))))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + samples.Length * 2);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(44100);
                writer.Write(44100 * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length * 2);

                foreach (var sample in samples)
                    writer.Write(sample);
            }
        }
    }
}
