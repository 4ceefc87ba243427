// Stand-in for SlimDX's DirectInput keyboard: it takes the key presses of the window handed to
// SetCooperativeLevel and hands them out in the order typed, one datum a key.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SlimDX
{
	public struct Result
	{
		public bool IsFailure { get; private set; }
		public static Result Last { get; private set; }

		internal static Result Set(bool failure)
		{
			Last = new Result { IsFailure = failure };
			return Last;
		}
	}
}

namespace SlimDX.DirectInput
{
	// Each key has the value of its Windows Forms key code, so a key press converts directly.
	public enum Key
	{
		D0 = Keys.D0, D1 = Keys.D1, D2 = Keys.D2, D3 = Keys.D3, D4 = Keys.D4,
		D5 = Keys.D5, D6 = Keys.D6, D7 = Keys.D7, D8 = Keys.D8, D9 = Keys.D9,
		NumberPad0 = Keys.NumPad0, NumberPad1 = Keys.NumPad1, NumberPad2 = Keys.NumPad2, NumberPad3 = Keys.NumPad3, NumberPad4 = Keys.NumPad4,
		NumberPad5 = Keys.NumPad5, NumberPad6 = Keys.NumPad6, NumberPad7 = Keys.NumPad7, NumberPad8 = Keys.NumPad8, NumberPad9 = Keys.NumPad9,
		// Windows Forms reports the keypad's Enter as Return.
		NumberPadEnter = 0x1000D,
		Return = Keys.Return,
		Backspace = Keys.Back,
		UpArrow = Keys.Up,
		DownArrow = Keys.Down,
		Escape = Keys.Escape,
		F4 = Keys.F4
	}

	[Flags]
	public enum CooperativeLevel
	{
		Nonexclusive = 1,
		Foreground = 2,
		NoWinKey = 4
	}

	public static class SystemGuid
	{
		public static readonly Guid Keyboard = Guid.NewGuid();
	}

	public static class DirectInput
	{
		public static void Initialize()
		{
		}

		public static void Terminate()
		{
		}
	}

	public class DirectInputException : Exception
	{
	}

	public class KeyboardState
	{
		public List<Key> PressedKeys = new List<Key>();
	}

	public class BufferedData<T>
	{
		public T Data;
	}

	public class BufferedDataCollection<T> : List<BufferedData<T>>
	{
	}

	public class DeviceProperties
	{
		public int BufferSize;
	}

	public class Device<T> : IDisposable where T : KeyboardState, new()
	{
		readonly Queue<Key> typed = new Queue<Key>();
		Control window;
		bool acquired;

		public Device(Guid subsystem)
		{
			Properties = new DeviceProperties();
		}

		public DeviceProperties Properties { get; private set; }

		public void SetCooperativeLevel(Control window, CooperativeLevel flags)
		{
			this.window = window;
			window.KeyDown += KeyDown;
		}

		void KeyDown(object sender, KeyEventArgs e)
		{
			if (Enum.IsDefined(typeof(Key), (int)e.KeyCode)) { typed.Enqueue((Key)e.KeyCode); }
		}

		public Result Acquire()
		{
			acquired = true;
			return Result.Set(false);
		}

		public Result Poll()
		{
			return Result.Set(!acquired);
		}

		public BufferedDataCollection<T> GetBufferedData()
		{
			BufferedDataCollection<T> collection = new BufferedDataCollection<T>();
			while (acquired && typed.Count > 0 && collection.Count < Properties.BufferSize)
			{
				T state = new T();
				state.PressedKeys.Add(typed.Dequeue());
				collection.Add(new BufferedData<T> { Data = state });
			}
			Poll();
			return collection;
		}

		public void Unacquire()
		{
			acquired = false;
		}

		public void Dispose()
		{
			window.KeyDown -= KeyDown;
		}
	}
}
