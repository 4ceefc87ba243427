// Replacement of SlimDX's SampleFramework, the game-loop host: a Windows Forms window, the device
// manager that makes the Direct3D9 stand-in device for it, and a loop paced like a 60 Hz display.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SampleFramework
{
	public enum DeviceVersion
	{
		Direct3D9
	}

	public class GameTime
	{
	}

	public class Direct3D9Context
	{
		public SlimDX.Direct3D9.Device Device { get; internal set; }
	}

	public class GraphicsDeviceManager
	{
		readonly Form window;

		internal GraphicsDeviceManager(Form window)
		{
			this.window = window;
			Direct3D9 = new Direct3D9Context();
		}

		public Direct3D9Context Direct3D9 { get; private set; }

		// The stand-in device always draws into the window, so windowed and full-screen are the same:
		// the window's client area takes the back buffer's size.
		public void ChangeDevice(DeviceVersion version, bool windowed, int width, int height)
		{
			window.ClientSize = new Size(width, height);
			Direct3D9.Device = new SlimDX.Direct3D9.Device(window, width, height);
		}
	}

	public class Game
	{
		bool exiting;

		public Game()
		{
			Window = new Form();
			Window.FormClosed += delegate { exiting = true; };
			GraphicsDeviceManager = new GraphicsDeviceManager(Window);
		}

		public Form Window { get; private set; }
		public GraphicsDeviceManager GraphicsDeviceManager { get; private set; }
		public bool IsFixedTimeStep { get; set; }

		public void Run()
		{
			GameTime gameTime = new GameTime();
			Stopwatch clock = Stopwatch.StartNew();
			long frame = 0;
			Window.Show();
			while (true)
			{
				Application.DoEvents();
				if (exiting) { break; }
				Update(gameTime);
				if (exiting) { break; }
				Draw(gameTime);
				frame++;
				int wait = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
				if (wait > 0) { Thread.Sleep(wait); }
			}
			OnExiting(EventArgs.Empty);
		}

		public void Exit()
		{
			exiting = true;
		}

		protected virtual void Update(GameTime gameTime)
		{
		}

		protected virtual void Draw(GameTime gameTime)
		{
		}

		protected virtual void OnExiting(EventArgs e)
		{
		}
	}
}
