// Replacement of Tsukikage.Audio's OggDecodeStream: the whole Ogg Vorbis stream decoded to 16-bit
// PCM by NVorbis.
using System;
using System.IO;
using NVorbis;

namespace Tsukikage.Audio
{
	public class OggDecodeStream
	{
		readonly byte[] pcm;
		readonly Stream stream;

		// Decodes the whole stream at once; Dispose closes it.
		public OggDecodeStream(Stream stream)
		{
			this.stream = stream;
			using (VorbisReader reader = new VorbisReader(stream, false))
			{
				float[] samples = new float[reader.TotalSamples * reader.Channels];
				int read = 0, got;
				while (read < samples.Length && (got = reader.ReadSamples(samples, read, samples.Length - read)) > 0) { read += got; }
				pcm = new byte[read * 2];
				for (int i = 0; i < read; i++)
				{
					short sample = (short)(Math.Max(-1f, Math.Min(1f, samples[i])) * short.MaxValue);
					pcm[i * 2] = (byte)sample;
					pcm[i * 2 + 1] = (byte)(sample >> 8);
				}
			}
		}

		public long Length { get { return pcm.Length; } }

		public int Read(byte[] buffer, int offset, int count)
		{
			count = Math.Min(count, pcm.Length);
			Array.Copy(pcm, 0, buffer, offset, count);
			return count;
		}

		public void Dispose()
		{
			stream.Close();
		}
	}
}
