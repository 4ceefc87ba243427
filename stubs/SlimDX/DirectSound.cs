// Stand-in for SlimDX's DirectSound device: a buffer keeps the bytes written to it, whether it
// plays, and the play position set on it. No sound is output.
using System;
using NAudio.Wave;

namespace SlimDX.DirectSound
{
	public enum CooperativeLevel
	{
		Priority
	}

	[Flags]
	public enum BufferFlags
	{
		ControlVolume = 1,
		ControlPan = 2
	}

	[Flags]
	public enum LockFlags
	{
		EntireBuffer = 1
	}

	[Flags]
	public enum PlayFlags
	{
		None = 0,
		Looping = 1
	}

	public static class DirectSound3DAlgorithmGuid
	{
		public static readonly Guid Default3DAlgorithm = Guid.Empty;
	}

	public class DirectSound
	{
		public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
		{
		}
	}

	public class SoundBufferDescription
	{
		public WaveFormat Format;
		public BufferFlags Flags;
		public int SizeInBytes;
		public Guid AlgorithmFor3D;
	}

	public class SecondarySoundBuffer
	{
		public SecondarySoundBuffer(DirectSound device, SoundBufferDescription description)
		{
			Data = new byte[description.SizeInBytes];
		}

		public byte[] Data { get; private set; }
		public bool IsPlaying { get; private set; }
		public bool IsLooping { get; private set; }
		public int CurrentPlayPosition { get; set; }
		public int Volume { get; set; }
		public int Pan { get; set; }

		public void Write(byte[] data, int bufferOffset, LockFlags flags)
		{
			Array.Copy(data, 0, Data, bufferOffset, Math.Min(data.Length, Data.Length - bufferOffset));
		}

		public void Play(int priority, PlayFlags flags)
		{
			IsPlaying = true;
			IsLooping = (flags & PlayFlags.Looping) != 0;
		}

		public void Stop()
		{
			IsPlaying = false;
		}
	}
}
