// Replacement of SlimDX's WaveFile: reads a WAVE file's format and PCM data through NAudio.
using NAudio.Wave;

namespace SlimDX.Multimedia
{
	public class WaveFile
	{
		readonly WaveFileReader reader;

		public WaveFile(string fileName)
		{
			reader = new WaveFileReader(fileName);
		}

		public WaveFormat Format { get { return reader.WaveFormat; } }
		public int Size { get { return (int)reader.Length; } }

		public int Read(byte[] buffer, int count)
		{
			return reader.Read(buffer, 0, count);
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
