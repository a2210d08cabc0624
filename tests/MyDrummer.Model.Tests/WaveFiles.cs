using System;
using System.IO;
using MyDrummer.Model;

namespace MyDrummer.Model.Tests
{
    /// <summary>
    /// Writes the tests' own drum samples: 16-bit mono 44100 Hz WAV files, with the header from
    /// Sample.GetWaveStream, in a folder under the output directory, where TitleContainer finds them.
    /// </summary>
    internal static class WaveFiles
    {
        public static void Write(string folder, DrumType drum, params short[] samples)
        {
            var directory = Path.Combine(AppContext.BaseDirectory, folder);
            Directory.CreateDirectory(directory);

            Sample.GetWaveStream(samples.Length * 2, out MemoryStream stream);
            stream.Seek(44, SeekOrigin.Begin);
            var writer = new BinaryWriter(stream);

            foreach (var sample in samples)
                writer.Write(sample);

            File.WriteAllBytes(Path.Combine(directory, drum + ".wav"), stream.ToArray());
        }
    }
}
