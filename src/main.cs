/*
 * Runs a grid-coordinate game on SlimDX. The constructor loads six sound buffers, three textures
 * and an encoded score table, and the SampleFramework loop then calls Update and Draw each frame.
 * The integer gameMode selects the screen (0 main menu, 1 play, 2 ranking, 3 level select, 4
 * information, 5 name entry), and setMode must follow every change to set that screen's panel
 * targets, grid and music. Update eases the panel and cursor toward their targets, polls keys
 * through getKey and runs the timer and target countdown, while Draw renders from the same fields.
 * Typed digits build a column and then a row in dnString/dnX/dnY, shared by play and name entry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
namespace selrinex
{
	class main : SampleFramework.Game
	{
		/// <summary>
		/// Side length of the play grid, set from levelList when a level starts; row numbers are
		/// flipped against it so row 1 is drawn at the bottom.
		/// </summary>
		int Dev = 25;
		int Winx = 800;
		int Winy = 600;
		public SlimDX.Direct3D9.Device Device { get { return GraphicsDeviceManager.Direct3D9.Device; } }

		/// <summary>
		/// Pixel height the play grid must fit; cell size is this divided by the row count, giving
		/// 112, 56 or 28 px for 5, 10 or 20 rows.
		/// </summary>
		const int DrawHeight = 560;
		Tsukikage.Audio.OggDecodeStream audio;
		byte[] bgmdata;
		SlimDX.DirectSound.DirectSound audioDev;
		/// <summary>
		/// Buffers by index: 0 title music (looped), 1 hit or confirm, 2 miss, 3 round start/end, 4
		/// menu move, 5 play music (looped).
		/// </summary>
		List<SlimDX.DirectSound.SecondarySoundBuffer> ssBuffer;
		enigma decode;
		int GWidth, GHeight;
		/// <summary>
		/// Each Stb value is eased in Update toward its StbM target, which setMode assigns; SelY
		/// follows SelMy*50 for the menu highlight, and bgA follows bgMa for the backdrop alpha.
		/// </summary>
		int StbWidth, StbHeight, StbMwidth, StbMheight, StbX, StbY, StbMx, StbMy, StbA, StbMa, SelY, SelMy, bgA, bgMa;
		/// <summary>
		/// dnX/dnY hold the entered column and row, dnMode is 0 while the column is typed and 1
		/// while the row is typed, and Cx/Cy are drawn bar offsets eased toward Mx/My.
		/// </summary>
		int x, y, StartX, StartY, gameMode, wx, Cx, Cy, Mx, My, dnX, dnY, dnMode;
		string dnString = "";
		bool WindowMode = true;
		List<Target> target;
		SlimDX.Direct3D9.Sprite sprite;
		SlimDX.Direct3D9.Texture boxf, system, title;
		float r;
		SlimDX.DirectInput.Device<SlimDX.DirectInput.KeyboardState> keyboard;
		Random rnd;
		DateTime time;
		/// <summary>
		/// Grid sizes for the three levels, indexed by the level-select row.
		/// </summary>
		int[] levelList;
		/// <summary>
		/// All times are whole seconds; leftTime is what the TIME readout shows.
		/// </summary>
		int level, timeLimit, passedTime, startTime, leftTime;
		bool pause;
		string[] recScore, recName;
		/// <summary>
		/// pluScore holds points not yet shown; Update moves them into nowScore 2 at a time so the
		/// score counts up or down.
		/// </summary>
		int nowScore, pluScore, combo, rank;
		string nowName;
		/// <summary>
		/// Counts frames on the ranking screen; showMax/4 rows are shown, so one row appears every
		/// 4 frames.
		/// </summary>
		int showMax;

		string[] menu;
		public main(int size)
		{
			int i;
			levelList = new int[3]{5,10,20};
			StbY = 300;
			StbHeight = 210;
			bgA = 0;
			bgMa = 240;
			pause = false;
			gameMode = 0;
			audioDev = new SlimDX.DirectSound.DirectSound();
			audioDev.SetCooperativeLevel(Window.Handle, SlimDX.DirectSound.CooperativeLevel.Priority);

			ssBuffer = new List<SlimDX.DirectSound.SecondarySoundBuffer>();
			SlimDX.Multimedia.WaveFile waveFile = new SlimDX.Multimedia.WaveFile("sound/blank.wav");
			SlimDX.DirectSound.SoundBufferDescription descript = new SlimDX.DirectSound.SoundBufferDescription();

			// The Ogg track is decoded whole into memory and written into a buffer whose size is
			// the decoded length, using blank.wav's format for the PCM layout.
			audio = new Tsukikage.Audio.OggDecodeStream(new FileStream("sound/bgmtitle.ogg", FileMode.Open));
			descript.Format = waveFile.Format;
			descript.Flags = SlimDX.DirectSound.BufferFlags.ControlVolume | SlimDX.DirectSound.BufferFlags.ControlPan;
			descript.SizeInBytes = (int)audio.Length;
			descript.AlgorithmFor3D = SlimDX.DirectSound.DirectSound3DAlgorithmGuid.Default3DAlgorithm;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[audio.Length];
			audio.Read(bgmdata, 0, (int)audio.Length);
			ssBuffer[0].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			audio.Dispose();
			waveFile.Dispose();

			// The description is reused for each effect, so the volume and pan flags set for the
			// title music carry over; only format and size change.
			waveFile = new SlimDX.Multimedia.WaveFile("sound/ok.wav");
			descript.Format = waveFile.Format;
			descript.SizeInBytes = waveFile.Size;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[waveFile.Size];
			waveFile.Read(bgmdata, waveFile.Size);
			ssBuffer[1].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			waveFile.Dispose();

			waveFile = new SlimDX.Multimedia.WaveFile("sound/ng.wav");
			descript.Format = waveFile.Format;
			descript.SizeInBytes = waveFile.Size;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[waveFile.Size];
			waveFile.Read(bgmdata, waveFile.Size);
			ssBuffer[2].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			waveFile.Dispose();

			waveFile = new SlimDX.Multimedia.WaveFile("sound/start.wav");
			descript.Format = waveFile.Format;
			descript.SizeInBytes = waveFile.Size;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[waveFile.Size];
			waveFile.Read(bgmdata, waveFile.Size);
			ssBuffer[3].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			waveFile.Dispose();

			waveFile = new SlimDX.Multimedia.WaveFile("sound/move.wav");
			descript.Format = waveFile.Format;
			descript.SizeInBytes = waveFile.Size;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[waveFile.Size];
			waveFile.Read(bgmdata, waveFile.Size);
			ssBuffer[4].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			waveFile.Dispose();

			waveFile = new SlimDX.Multimedia.WaveFile("sound/blank.wav");
			audio = new Tsukikage.Audio.OggDecodeStream(new FileStream("sound/bgmplay.ogg", FileMode.Open));
			// A fresh description for the play music, built the same way as the title music.
			descript = new SlimDX.DirectSound.SoundBufferDescription();
			descript.Format = waveFile.Format;
			descript.Flags = SlimDX.DirectSound.BufferFlags.ControlVolume | SlimDX.DirectSound.BufferFlags.ControlPan;
			descript.SizeInBytes = (int)audio.Length;
			descript.AlgorithmFor3D = SlimDX.DirectSound.DirectSound3DAlgorithmGuid.Default3DAlgorithm;
			ssBuffer.Add(new SlimDX.DirectSound.SecondarySoundBuffer(audioDev, descript));
			bgmdata = new byte[audio.Length];
			audio.Read(bgmdata, 0, (int)audio.Length);
			ssBuffer[5].Write(bgmdata, 0, SlimDX.DirectSound.LockFlags.EntireBuffer);
			audio.Dispose();
			waveFile.Dispose();
			ssBuffer[0].CurrentPlayPosition = 0;
			ssBuffer[0].Volume = 0;
			ssBuffer[0].Pan = 0;
			// Title music starts at once and loops until setMode case 1 stops it.
			ssBuffer[0].Play(0, SlimDX.DirectSound.PlayFlags.Looping);

			// Main passes 0; the real grid size comes from levelList when a level is picked.
			Dev = size;
			rnd = new Random();
			target = new List<Target>();
			// One target entry exists; Update respawns it whenever it is off.
			target.Add(new Target());
			target[0].On = false;
			target[0].Mode = 0;

			decode = new enigma();

			//DirectX コンポーネント初期化
			SlimDX.DirectInput.DirectInput.Initialize();
			Window.ClientSize = new Size(Winx,Winy);
			Window.Text = "Decartes";
			Window.MaximizeBox = false;
			Window.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			IsFixedTimeStep = false;
			WindowMode = false;
			GraphicsDeviceManager.ChangeDevice(SampleFramework.DeviceVersion.Direct3D9, WindowMode, Winx, Winy);
			Window.Activate();
			sprite = new SlimDX.Direct3D9.Sprite(Device);
			boxf = SlimDX.Direct3D9.Texture.FromMemory(Device,decode.OpenFile("image/box.zvd"));
			system = SlimDX.Direct3D9.Texture.FromMemory(Device,decode.OpenFile("image/system.zvd"));
			title = SlimDX.Direct3D9.Texture.FromMemory(Device,decode.OpenFile("image/title.zvd"));
			recScore = new string[10];
			recName = new string[10];
			StreamReader reader = new StreamReader("data/score.zvd");
			string record = reader.ReadLine();
			record = decode.Decoding(record);
			// The score file is one encoded line of alternating score and name fields, each
			// followed by a comma. Parsing stops at the first empty score field or after 20
			// fields, which is 10 entries; a name may be empty.
			for (i = 0; i < 20; i++)
			{
				int buf = record.IndexOf(',');
				if (buf < 0 || (buf == 0 && i%2 == 0)) { break; }
				if (i%2 == 0)
				{
					recScore[i/2] = record.Substring(0, buf);
				}
				else
				{
					recName[i/2] = record.Substring(0, buf);
				}
				record = record.Substring(buf+1);
			}
			reader.Close();
			time = new DateTime();
			r = 0;
			//DirectInput コンポーネント初期化
			try
			{
				keyboard = new SlimDX.DirectInput.Device<SlimDX.DirectInput.KeyboardState>(SlimDX.DirectInput.SystemGuid.Keyboard);
				keyboard.SetCooperativeLevel(Window, SlimDX.DirectInput.CooperativeLevel.Nonexclusive | SlimDX.DirectInput.CooperativeLevel.Foreground | SlimDX.DirectInput.CooperativeLevel.NoWinKey);
				// Keyboard events are read as buffered data, up to 8 between polls.
				keyboard.Properties.BufferSize = 8;
				keyboard.Acquire();
			}
			catch (SlimDX.DirectInput.DirectInputException exc)
			{
				Console.WriteLine(exc.Message);
				return;
			}
			// gameMode is 0 here, so this builds the main menu and its panel targets.
			setMode();
		}
		/// <summary>
		/// Draws the backdrop, then the screen chosen by gameMode; most positions come from fields
		/// Update eases each frame, so a screen slides into place over several frames after
		/// setMode.
		/// </summary>
		protected override void Draw(SampleFramework.GameTime gameTime)
		{
			int i, j;
			Device.Clear(SlimDX.Direct3D9.ClearFlags.Target | SlimDX.Direct3D9.ClearFlags.ZBuffer, Color.FromArgb(255,255,255,255), 1.0f, 0);
			Device.BeginScene();
			sprite.Begin(SlimDX.Direct3D9.SpriteFlags.AlphaBlend);
			sprite.Draw(title, new Rectangle(0, 0, 1024, 1024), new SlimDX.Vector3(0, 0, 0), new SlimDX.Vector3(0, 0, 0), new SlimDX.Color4(Color.FromArgb(bgA,255,255,255)));
			switch(gameMode)
			{
			case 0:
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				// Highlight bar for the chosen row; SelY moves in steps of 50 px, matching the
				// text rows below.
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,40),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,SelY+StbY+10,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));

				for (i = 1; i <= menu.Length; i++)
				{
					drawFont(string.Format("{0:D2}",i) + "  " + menu[i-1], StbX+StbWidth-320, 320+(i-1)*50);
				}
				break;
			case 1:
				// Cell size from the row count, e.g. 560/10 = 56 px for level 2.
				wx = DrawHeight/GHeight;
				int a;
				for (a = 0; a < GWidth * GHeight; a++)
				{
					int rx = a % GWidth * wx + StartX;
					int ry = a / GWidth * wx + StartY;
					int shade = 60;
					// Every fifth column counted from the left and every fifth row counted from
					// the bottom are drawn brighter as guide lines.
					if ((a % GWidth + 1) % 5 == 0 || (GHeight - a / GWidth) % 5 == 0) { shade = 160; }
					sprite.Draw(boxf,new Rectangle(0, 0, wx-1, wx-1),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(rx,ry,0),new SlimDX.Color4(Color.FromArgb(shade,120,120,120)));
				}
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				drawFont("Decartes", StbX+StartX-16, StbY+2);
				drawFont("coordinate",StbX+StartX-16,StbY+48);
				string dns = string.Format("{0:D2}",dnX);
				// X shows NULL until a digit is typed; Y shows NULL while the column is still
				// being typed or no row digit exists yet.
				if (dnMode == 0 && dnString == "") { dns = "NULL"; }
				drawFont("X:" + dns, StbX+StartX, StbY+48+20);
				dns = string.Format("{0:D2}",dnY);
				if (dnMode == 0 || (dnMode == 1 && dnString == "")) { dns = "NULL"; }
				drawFont("Y:" + dns, StbX+StartX, StbY+48+36);
				drawFont("SCORE:" + string.Format("{0:D6}",nowScore), StbX+StartX-16, StbY+128);
				drawFont("COMBO:" + string.Format("{0:D6}",combo), StbX+StartX-16, StbY+128+20);
				int minute = leftTime / 60;
				int second = leftTime % 60;
				// leftTime 75 gives minute 1 and second 15, shown as 1:15.
				drawFont("TIME :" + string.Format("{0:D1}:{1:D2}",minute,second), StbX+StartX-16, 168);

				// The cursor frame cycles through three 16 px cells: r grows 0.01 per update, so
				// r*10%3 changes the frame every 10 updates; it sits 16 px lower while the row is
				// being typed.
				sprite.Draw(system,new Rectangle(64 + 16 * (int)(r*10%3), 0, 16, 16),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX+StartX-16, StbY+48+20+dnMode*16,0),new SlimDX.Color4(Color.FromArgb(255,255,255,255)));

				// Horizontal bar from the left edge to the panel at the cursor row, plus a
				// full-height vertical bar at the cursor column.
				sprite.Draw(boxf,new Rectangle(0, 0, StbX, wx),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(0, Cy + StartY,0),new SlimDX.Color4(Color.FromArgb(120,0,0,200)));
				sprite.Draw(boxf,new Rectangle(0, 0, wx, Winy),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(Cx + StartX, 0,0),new SlimDX.Color4(Color.FromArgb(120,0,0,200)));
				for (a = 0; a < target.Count; a++)
				{
					if (target[a].On)
					{
						if (target[a].Mode == 0)
						{
							x = (target[0].X-1) * wx + StartX;
							// Rows are flipped: with Dev 10 and Y 1, (10-1)*56 puts the target in
							// the bottom row.
							y = (Dev - target[0].Y) * wx + StartY;
							int dy;
							// The square swells and shrinks by up to 4 px per side, using sin(r*7)
							// as it grows.
							dy = (int)(Math.Sin(r * 7) * 4);
							sprite.Draw(boxf,new Rectangle(0,0,wx+dy*2,wx+dy*2),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(x-dy,y-dy,0),new SlimDX.Color4(Color.FromArgb(160,240,80,0)));
							drawFont(string.Format("{0:D2}", target[a].Rest), x+wx/2-12, y+wx/2-8);
						}
						else
						{
							// A hit target is drawn as a ring of 21 dots whose radius grows with
							// Step, 4 px per step.
							for (j = 0; j <= 20; j++)
							{
								x = (target[a].X-1) * wx + StartX + wx/2 + (int)(Math.Sin(Math.PI / 10 * j) * target[a].Step)*4;
								y = (Dev - target[a].Y) * wx + StartY + wx/2 + (int)(Math.Cos(Math.PI / 10 * j) * target[a].Step)*4;
								int s = 0;
								// Each dot is shifted up and left by 16, 9 or 4 px for level rows
								// 0, 1 or 2.
								if (SelMy == 0) s = (4-SelMy)*4;
								if (SelMy == 1) s = (4-SelMy)*3;
								if (SelMy == 2) s = (4-SelMy)*2;
								int t = 160-target[a].Step*4;
								// Alpha is 160-Step*4; once it reaches 0 (Step 40, about 20 frames
								// at 2 per frame) the target is turned off so Update respawns it.
								if (t <= 0) {target[a].Mode = 0; target[a].On = false; break;}
								sprite.Draw(boxf,new Rectangle(0,0, wx/4,wx/4),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(x-s,y-s,0),new SlimDX.Color4(Color.FromArgb(t,200-target[a].Step*5,200-target[a].Step*5,200-target[a].Step*5)));
							}
							target[0].Step += 2;
						}
					}
				}
				for (i = 1; i <= GWidth; i++)
				{
					// Column numbers are centred on their cells using 12 px per glyph and drawn
					// above and below the grid.
					x = (i-1)*wx+StartX + (wx/2 - (""+i).Length*12/2);
					y = StartY-16-1;
					drawFont("" + i, x, y);
					drawFont("" + i, x, y + GHeight * wx + 16);
				}
				for (i = 1; i <= GWidth; i++)
				{
					// Row labels count down from Dev at the top to 1 at the bottom, matching the
					// flipped Y.
					int k = Dev-i+1;
					x = StartX - 12 * (""+k).Length;
					y = (i-1)*wx+StartY + (wx/2 - 8);
					drawFont("" + k, x, y);
					x = StartX + GWidth * wx;
					drawFont("" + k, x, y);
				}
				break;
			case 2:
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				// Reveals one more ranking row every 4 frames until all 10 are shown.
				if (showMax/4 < recScore.Length) { showMax++; }
				drawFont("RANKING",StbX+StbWidth/2-(12*"RANKING".Length/2),StbY+40);
				for (i = 0; i < showMax/4; i++)
				{
					x = StbX+10;
					drawFont(string.Format("{0:D2}  " + recScore[i] + " " + recName[i],i+1),x, StbY+40+(i+1)*32);
				}
				if (showMax/4 >= recScore.Length)
				{
					// Shown only once every row is visible; getKey accepts Enter here only then.
					drawFont("Press enter to return.", StbX+StbWidth/2-120,StbY+40+(10+1)*32);
				}
				break;
			case 3:
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,40),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,SelY+StbY+10,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				// The level menu always has four rows, so the count is fixed here.
				for (i = 1; i <= 4; i++)
				{
					drawFont(string.Format("{0:D2}",i) + "  " + menu[i-1], StbX+StbWidth-320, 320+(i-1)*50);
				}
				break;
			case 4:
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				drawFont("DECARTES(1.05)",StbX+10,StbY+10);
				drawFont("COPYRIGHT 2009 (C) Sample Works All Rights Reserved.",StbX+10,StbY+10+20);
				drawFont("STAFF:",StbX+10,StbY+10+60);
				drawFont("Planning/Direction",StbX+10,StbY+10+80);
				drawFont(": TARO Yamada",StbX+10+264,StbY+10+80);
				drawFont("Product Design/Program",StbX+10,StbY+10+100);
				drawFont(": Hanako Suzuki(Sampler)",StbX+10+264,StbY+10+100);
				drawFont("MUSIC",StbX+10,StbY+10+120);
				drawFont(": JIRO (Blue Lantern)",StbX+10+264,StbY+10+120);
				break;
			case 5:
				sprite.Draw(boxf,new Rectangle(0,0,StbWidth,StbHeight),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbX,StbY,0),new SlimDX.Color4(Color.FromArgb(StbA,0,0,0)));
				// Name entry uses fixed 48 px cells for its 10x4 character grid.
				wx = 48;
				sprite.Draw(boxf,new Rectangle(0,0, wx*10+8,wx+20+8),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(StbWidth/2-10*wx/2-4,StbY+StbHeight-64-20-4,0),new SlimDX.Color4(Color.FromArgb(160,255,255,255)));
				drawFont("NEW RECORD! WRITE DOWN YOUR NAME.",StbWidth/2-10*wx/2,StbY+StbHeight-64-20);
				for (i = 0; i < 10; i++)
				{
					x = i * wx + (StbWidth/2-10*wx/2);
					y = StbY+StbHeight-64;
					int shade = 180;
					sprite.Draw(
						boxf,
						new Rectangle(0, 0, wx-1, wx-1),
						new SlimDX.Vector3(0,0,0),
						new SlimDX.Vector3(x+1, y+1,0),
						new SlimDX.Color4(Color.FromArgb(shade,120,120,120)));
				}
				for (i = 0; i < nowName.Length; i++)
				{
					x = i * wx + (StbWidth/2-10*wx/2) +wx/2-6;
					y = StbY+StbHeight-64+wx/2-8;
					char c = nowName[i];
					drawFont("" + c, x, y);
				}
				// Shows the coordinate being entered as (X,Y), with the same NULL rules as play.
				x = Winx/2-GWidth*wx/2-wx;
				y = StartY-wx-20;
				string dnxs = string.Format("{0:D2}",dnX);
				if (dnMode == 0 && dnString == "") { dnxs = "NULL"; }
				string dnys = string.Format("{0:D2}",dnY);
				if (dnMode == 0 || (dnMode == 1 && dnString == "")) { dnys = "NULL"; }
				drawFont("(" + dnxs +","+ dnys +")",x,y);

				for (i = 0; i < GWidth * GHeight; i++)
				{
					x = (i + GWidth) % GWidth * wx + (Winx / 2 - GWidth * wx/2);
					y = i / GWidth * wx + StartY;
					int shade = 160;
					sprite.Draw(
						boxf,
						new Rectangle(0, 0, wx-1, wx-1),
						new SlimDX.Vector3(0,0,0),
						new SlimDX.Vector3(x+1,y+1,0),
						new SlimDX.Color4(Color.FromArgb(shade,120,120,120)));
				}
				x = Winx/2-GWidth*wx/2;
				y = StartY;
				int zx=0, zy=0;
				// When a coordinate is 0 the cursor sits one cell outside the grid, so the other
				// bar is lengthened by a cell to reach it.
				if (dnX == 0) zx = wx;
				if (dnY == 0) zy = wx;
				sprite.Draw(boxf,new Rectangle(0, 0, wx * GWidth + zx, wx),new SlimDX.Vector3(0,0,0), new SlimDX.Vector3(x - zx, Cy + y,0),new SlimDX.Color4(Color.FromArgb(120,0,0,200)));
				sprite.Draw(boxf,new Rectangle(0, 0, wx, wx*GHeight + zy),new SlimDX.Vector3(0,0,0), new SlimDX.Vector3(Cx + x, y - zy,0),new SlimDX.Color4(Color.FromArgb(120,0,0,200)));
				for (i = 0; i < GWidth; i++)
				{
					x = i * wx + (Winx / 2 - GWidth * wx/2) + wx/2 - (i+1).ToString().Length * 12/2;
					drawFont("" + (i+1), x, StartY-20);
					drawFont("" + (i+1), x, StartY+wx*4+2);
				}
				for (i = 0; i < GHeight; i++)
				{
					y = StartY + i * wx + wx/2-8;
					drawFont("" + (i+1), Winx/2-GWidth*wx/2-16, y);
					drawFont("" + (i+1), Winx/2+GWidth*wx/2+2, y);
				}
				for (i = 0; i < GWidth * GHeight; i++)
				{
					x = (i + GWidth) % GWidth * wx + (Winx / 2 - GWidth * wx/2);
					y = i / GWidth * wx + StartY;
					string c = "";
					char b = ' ';
					// Cells 0-25 show A-Z and 26-35 show 0-9, 36 and 37 stay blank, 38 is BS and
					// 39 is OK; getKey maps the chosen cell back with the same numbering.
					if (i < 26) b = (char)(65 + i);
					if (25 < i && i < 36) b = (char)(48 + (i-26));
					if (i == 38) {c = "BS";}
					else if (i == 39) {c = "OK";}
					else { c = b.ToString(); }
					drawFont(c, x + wx/2-c.Length*12/2, y +wx/2-8);
				}
				break;
			default:
				break;
			}

			sprite.End();
			Device.EndScene();
		}
		/// <summary>
		/// Per frame: eases panel, backdrop and highlight values, then, unless paused, reads keys
		/// and advances the current mode's state.
		/// </summary>
		protected override void Update(SampleFramework.GameTime gameTime)
		{
			int buf;
			r += 0.01f;
			// The panel moves vertically first; X and width move only once Y and height have
			// reached their targets.
			if (StbMy == StbY && StbHeight == StbMheight)
			{
				buf = (StbMx - StbX) / 4;
				if (buf != 0) { StbX += buf; } else { StbX = StbMx; }
				buf = (StbMwidth - StbWidth) / 4;
				if (buf != 0) { StbWidth += buf; } else { StbWidth = StbMwidth; }
			}
			// Each value moves a quarter of its remaining distance and snaps once that rounds to
			// 0, e.g. StbY 300 toward 0 goes 225, 169, 127 and so on.
			buf = (StbMy - StbY) / 4;
			if (buf != 0) { StbY += buf; } else { StbY = StbMy; }
			buf = (StbMheight - StbHeight) / 4;
			if (buf != 0) { StbHeight += buf; } else { StbHeight = StbMheight; }
			buf = (StbMa - StbA) / 4;
			if (buf != 0) { StbA += buf; } else { StbA = StbMa; }
			// The backdrop fades more slowly, a tenth of the distance per frame.
			buf = (bgMa - bgA) / 10;
			if (buf != 0) { bgA += buf; } else { bgA = bgMa; }

			// During play the pause ends once the start sound buffer reports position 0.
			if (ssBuffer[3].CurrentPlayPosition == 0 && gameMode == 1) { pause = false; }
			if (pause) { return; }
			getKey();
			if (gameMode == 0 || gameMode == 3)
			{
				// The highlight moves a third of the way to its row each frame.
				buf = (SelMy*50 - SelY) / 3;
				if (buf != 0) { SelY += buf; } else { SelY = SelMy*50; }
			}
			else if (gameMode == 1)
			{
				if (pluScore > 0)
				{
					nowScore += 2;
					pluScore -= 2;
					if (pluScore < 0) {pluScore = 0;}
				}
				if (pluScore < 0)
				{
					nowScore -= 2;
					pluScore += 2;
					if (pluScore > 0) {pluScore = 0;}
				}

				buf = 0;
				// The cursor moves halfway to the entered cell each frame; the row is flipped
				// against Dev as in Draw.
				Mx = (dnX-1)*wx; buf = (Mx - Cx) / 2; if (buf != 0) { Cx += buf; } else { Cx = Mx; }
				My = (Dev-dnY)*wx; buf = (My - Cy) / 2; if (buf != 0) { Cy += buf; } else { Cy = My; }
				// leftTime is tested before it is recomputed, so 0:00 is drawn for a frame before
				// the round ends, targets are cleared, music switches back and the ranking screen
				// opens.
				if (leftTime == 0)
				{
					for (buf = 0; buf < target.Count; buf++) { target[buf].On = false; target[buf].Mode = 0; target[buf].Broke = false; target[buf].Rest = 0; }
					ssBuffer[3].Stop();
					ssBuffer[3].CurrentPlayPosition = 0;
					ssBuffer[3].Volume = 0;
					ssBuffer[3].Pan = 0;
					ssBuffer[3].Play(0, SlimDX.DirectSound.PlayFlags.None);
					ssBuffer[5].Stop();
					ssBuffer[0].CurrentPlayPosition = 0;
					ssBuffer[0].Volume = 0;
					ssBuffer[0].Pan = 0;
					ssBuffer[0].Play(0, SlimDX.DirectSound.PlayFlags.Looping);
					gameMode = 2;
					setMode();
					return;
				}
				leftTime = timeLimit - passedTime;
				time = System.DateTime.Now;
				// Seconds since the month's start, (day*24+hour)*60+minute)*60+second, minus the
				// value taken at round start.
				passedTime = (((time.Day*24+time.Hour)*60+time.Minute)*60+time.Second) - startTime;
				for (int i = 0; i < target.Count; i++)
				{
					// An off target respawns at a random cell with 5 seconds to live.
					if (!target[i].On)
					{
						time = System.DateTime.Now;
						target[i].X = rnd.Next(GWidth)+1;
						target[i].Y = rnd.Next(GHeight)+1;
						target[i].Step = 0;
						target[i].Mode = 0;
						target[i].On = true;
						target[i].Start = ((time.Day*24+time.Hour)*60+time.Minute)*60+time.Second;
						target[i].Rest = 5;
						target[i].Broke = false;
					}
					else
					{
						time = System.DateTime.Now;
						int now = ((time.Day*24+time.Hour)*60+time.Minute)*60+time.Second;
						// Rest drops by one each time the wall-clock second changes.
						if (now != target[i].Start)
						{
							target[i].Rest--;
							target[i].Start = now;
							if (target[i].Rest <= 0 && !target[i].Broke)
							{
								target[i].Broke = true;
								// A target that runs out costs sqrt(level+1)*sqrt(combo)*10 and
								// resets combo and input; level 1 with combo 4 gives sqrt(2)*2*10,
								// truncated to 28.
								pluScore -= (int)(Math.Sqrt(SelMy+1)*Math.Sqrt(combo)*10);
								target[i].On = false;
								combo = 0;
								dnString = "";
								dnMode = 0;
								dnX = 0;
								dnY = 0;
								// The miss sound restarts only if it is not already playing.
								if (ssBuffer[2].CurrentPlayPosition == 0)
								{
									ssBuffer[2].Stop();
									ssBuffer[2].CurrentPlayPosition = 0;
									ssBuffer[2].Volume = 0;
									ssBuffer[2].Pan = 0;
									ssBuffer[2].Play(0, SlimDX.DirectSound.PlayFlags.None);
								}
							}
						}
					}
				}
			}
			else if (gameMode == 5)
			{
				// Enter with no column typed sets dnMode 1 with dnX 0; that state is cleared here.
				if (dnMode == 1 && dnX == 0) {dnMode = 0; dnString = ""; dnX = 0; dnY = 0; }
				buf = 0;
				Mx = (dnX-1)*wx; buf = (Mx - Cx) / 2; if (buf != 0) { Cx += buf; } else { Cx = Mx; }
				// Name-entry rows count from the top, unlike the flipped play grid.
				My = (dnY-1)*wx; buf = (My - Cy) / 2; if (buf != 0) { Cy += buf; } else { Cy = My; }

			}
		}
		public static void Main()
		{
			SampleFramework.Game game = new main(0);
			game.Run();
		}
		/// <summary>
		/// Sets the targets and state for the screen in gameMode; callers change gameMode first and
		/// call this right after.
		/// </summary>
		public void setMode()
		{
			int i;
			switch(gameMode)
			{
			default:break;
			case 0:
				menu = new string[4] { "PLAY", "RECORDS", "INFORMATION", "QUIT" };
				StbMwidth = Winx;
				StbMheight = 210;
				StbMx = 0;
				StbMy = 300;
				StbMa = 160;
				nowScore = 0;
				pluScore = 0;
				combo = 0;
				SelMy = 0;
				bgMa = 240;
				break;
			case 1:
				// The start time uses the same seconds-of-month count that Update compares with.
				time = System.DateTime.Now;					// get local time

				dnY = 0;
				dnX = 0;
				dnString = "";
				dnMode = 0;
				Cx = 0;
				Cy = 0;
				Mx = 0;
				My = 0;
				// The grid is square and SelMy is kept from the level menu, so scoring reads it as
				// the level index.
				GHeight = Dev;
				GWidth = Dev;
				StartX = 30;
				StartY = 20;
				startTime = (((time.Day*24+time.Hour)*60+time.Minute)*60+time.Second);
				passedTime = 0;
				timeLimit = 60;
				leftTime = timeLimit;
				StbMwidth = 180;
				StbMheight = Winy;
				StbMx = 620;
				StbMy = 0;
				StbMa = 220;
				nowScore = 0;
				pluScore = 0;
				combo = 0;
				bgMa = 40;
				ssBuffer[0].Stop();
				ssBuffer[5].CurrentPlayPosition = 0;
				ssBuffer[5].Volume = 0;
				ssBuffer[5].Pan = 0;
				ssBuffer[5].Play(0, SlimDX.DirectSound.PlayFlags.Looping);
				break;
			case 2:
				StbMwidth = 320;
				StbMheight = 520;
				StbMx = 240;
				StbMy = 40;
				StbMa = 180;
				bgMa = 200;
				showMax = 0;
				nowName = "";
				for (i = 0; i < recScore.Length; i++)
				{
					// A score above zero that reaches any stored score opens name entry; unfilled
					// slots are null strings, which Convert.ToInt32 reads as 0.
					if (Convert.ToInt32(recScore[i]) <= nowScore && nowScore > 0) {gameMode = 5;setMode();}
				}
				break;
			case 3:
				menu = new string[4] { "LEVEL01 (05x05)", "LEVEL02 (10x10)", "LEVEL03 (20x20)", "RETURN" };
				StbMwidth = Winx;
				StbMheight = 210;
				StbMx = 0;
				StbMy = 300;
				StbMa = 160;
				nowScore = 0;
				pluScore = 0;
				combo = 0;
				SelMy = 0;
				bgMa = 240;
				break;
			case 4:
				StbMwidth = Winx;
				StbMheight = 160;
				StbMx = 0;
				StbMy = 440;
				StbMa = 160;
				break;
			case 5:
				dnY = 0;
				dnX = 0;
				dnString = "";
				dnMode = 0;
				Cx = 0;
				Cy = 0;
				Mx = 0;
				My = 0;
				GHeight = 4;
				GWidth = 10;
				StartX = 30;
				StartY = 320;
				StbMwidth = Winx;
				StbMheight = 240;
				StbMx = 0;
				StbMy = 0;
				StbMa = 100;
				bgMa = 80;
				nowName = "";
				break;
			}
			return;
		}
		/// <summary>
		/// Draws m with 12x16 glyphs from the system texture, advancing 11 px per character.
		/// </summary>
		public void drawFont(string m, int x, int y)
		{
			for (int i = 0; i < m.Length; i++)
			{
				int j = m[i];
				int n = 0;
				string punctuation = "!%()*+,-./:;<>?";
				// Digits take row 3 columns 0-9, the 15 punctuation marks follow at columns 10-24,
				// letters of either case use row 4, and any other character uses column 25 of row
				// 3.
				if (j >= 48 && j <= 57) { j -= 48; n = 0; }
				else if (j >= 65 && j <= 90) { j -= 65; n = 1; }
				else if (j >= 97 && j <= 122) { j -= 97; n = 1; }
				else
				{
					bool fail = true;
					for (int k = 0; k < punctuation.Length; k++)
					{
						if (j == punctuation[k])
						{
							j = 10 + k;
							fail = false;
							break;
						}
					}
					if (fail) { j = 25; }
				}
				sprite.Draw(system,new Rectangle(j * 12, 16 * (3 + n), 12, 16),new SlimDX.Vector3(0,0,0),new SlimDX.Vector3(x+i*11, y, 0),new SlimDX.Color4(Color.FromArgb(230,255,255,255)));
			}
		}
		/// <summary>
		/// Reads buffered key events and applies each pressed key to the current screen; if
		/// acquiring, polling or reading fails, the frame's input is dropped.
		/// </summary>
		public void getKey()
		{
			SlimDX.Result result = keyboard.Acquire();
			if (result.IsFailure)
			{
				return;
			}
			result = keyboard.Poll();
			if (result.IsFailure)
			{
				return;
			}


			SlimDX.DirectInput.BufferedDataCollection<SlimDX.DirectInput.KeyboardState> keyboardDataCollection = keyboard.GetBufferedData();

			if (SlimDX.Result.Last.IsFailure)
			{
				return;
			}

			foreach (SlimDX.DirectInput.BufferedData<SlimDX.DirectInput.KeyboardState> data in keyboardDataCollection)
			{
				// Digits from the top row or number pad map to 0-9, either Enter to 10 and
				// Backspace to 11; Escape exits at once.
				foreach (SlimDX.DirectInput.Key key in data.Data.PressedKeys)
				{
					int used = -1;
					switch (key)
					{
						case SlimDX.DirectInput.Key.NumberPad0:used = 0;break;
						case SlimDX.DirectInput.Key.NumberPad1:used = 1;break;
						case SlimDX.DirectInput.Key.NumberPad2:used = 2;break;
						case SlimDX.DirectInput.Key.NumberPad3:used = 3;break;
						case SlimDX.DirectInput.Key.NumberPad4:used = 4;break;
						case SlimDX.DirectInput.Key.NumberPad5:used = 5;break;
						case SlimDX.DirectInput.Key.NumberPad6:used = 6;break;
						case SlimDX.DirectInput.Key.NumberPad7:used = 7;break;
						case SlimDX.DirectInput.Key.NumberPad8:used = 8;break;
						case SlimDX.DirectInput.Key.NumberPad9:used = 9;break;
						case SlimDX.DirectInput.Key.NumberPadEnter:used = 10;break;
						case SlimDX.DirectInput.Key.Backspace:used = 11;break;
						case SlimDX.DirectInput.Key.D0:used = 0;break;
						case SlimDX.DirectInput.Key.D1:used = 1;break;
						case SlimDX.DirectInput.Key.D2:used = 2;break;
						case SlimDX.DirectInput.Key.D3:used = 3;break;
						case SlimDX.DirectInput.Key.D4:used = 4;break;
						case SlimDX.DirectInput.Key.D5:used = 5;break;
						case SlimDX.DirectInput.Key.D6:used = 6;break;
						case SlimDX.DirectInput.Key.D7:used = 7;break;
						case SlimDX.DirectInput.Key.D8:used = 8;break;
						case SlimDX.DirectInput.Key.D9:used = 9;break;
						case SlimDX.DirectInput.Key.Return:used = 10;break;
						case SlimDX.DirectInput.Key.Escape:Exit();break;
						case SlimDX.DirectInput.Key.F4:break;
						default:break;
					}

					if (gameMode == 0 || gameMode == 3)
					{
						bool sound = false;
						if (key == SlimDX.DirectInput.Key.DownArrow)
						{
							if (SelMy < menu.Length-1) { SelMy++; sound = true;}
						}
						else if (key == SlimDX.DirectInput.Key.UpArrow)
						{
							if (SelMy>0) { SelMy--; sound = true;}
						}
						if (sound)
						{
							ssBuffer[4].Stop();
							ssBuffer[4].CurrentPlayPosition = 0;
							ssBuffer[4].Volume = 0;
							ssBuffer[4].Pan = 0;
							ssBuffer[4].Play(0, SlimDX.DirectSound.PlayFlags.None);
						}
					}

					// A key with no mapping, arrows included, returns from the whole method, so
					// later keys in this batch are not handled.
					if (used == -1) { return; }
					if (pause && used == 10)
					{
						pause = false;
					}
					if (gameMode != 1 && gameMode != 5)
					{
						ssBuffer[4].Stop();
						ssBuffer[4].CurrentPlayPosition = 0;
						ssBuffer[4].Volume = 0;
						ssBuffer[4].Pan = 0;
						ssBuffer[4].Play(0, SlimDX.DirectSound.PlayFlags.None);
					}

					if (gameMode == 0)
					{
						// Digits 1-4 jump to that menu row; Enter then opens the chosen screen.
						if (0 < used && used <= 4) { SelMy = used - 1; }
						if (used == 10)
						{
							switch (SelMy)
							{
								case 0: gameMode = 3; setMode(); break;
								case 1: gameMode = 2; setMode(); break;
								case 2: gameMode = 4; setMode(); break;
								case 3: Window.Close(); break;
							}
						}
					}
					else if (gameMode == 2)
					{
						if (used == 10)
						{
							if (showMax/4>=recScore.Length) { gameMode = 0; setMode(); }
						}
					}
					else if (gameMode == 4)
					{
						if (used == 10)
						{
							gameMode = 0; setMode();
						}
					}
					else if (gameMode == 3)
					{
						if (0 < used && used <= 4) { SelMy = used - 1; }
						if (used == 10)
						{
							switch (SelMy)
							{
								case 3: gameMode = 0; setMode(); break;
								// Rows 0-2 set the grid to 5, 10 or 20 and start play.
								default:Dev = levelList[SelMy];level = SelMy;gameMode = 1; setMode(); break;
							}
						}
					}

					else if (gameMode == 1)
					{
						if (0 <= used && used <= 9)
						{
							// Digits build X first, then Y. Width 10: '1','0' gives X 10 and moves
							// to Y; '1','5' gives 15 > 10, so X falls back to 1 and the loop runs
							// again, using 5 as the first Y digit.
							while (true)
							{
								// Digits larger than the grid in both directions are ignored, e.g.
								// 6-9 on the 5x5 level.
								if (used > GWidth && used > GHeight) { break; }
								else if (dnMode == 0)
								{
									int backX = dnX;
									dnString += used.ToString();
									dnX = Convert.ToInt32(dnString);
									for (int i = 0; i < target.Count; i++)
									{
										// A partial X that matches a target's column is accepted
										// at once, and input moves to Y.
										if (dnX == target[i].X) { dnString = ""; dnMode = 1; break; }
									}
									if (dnX <= GWidth)
									{
										// Once as many digits are typed as the width has (1 for 5,
										// 2 for 10 or 20), X is complete.
										if (dnString.Length >= (int)Math.Log10(GWidth) + 1)
										{
											// "00" drops back to "0", so a leading zero can be
											// followed by a digit.
											if (dnString == "00") { dnString = "0"; }
											else { dnX = Convert.ToInt32(dnString.Substring(0, (int)Math.Log10(GWidth) + 1)); dnMode = 1; dnString = ""; }
										}
										break;
									}
									else { dnX = backX; dnMode = 1; dnString = ""; }
								}
								else
								{
									int backY = dnY;
									string backString = dnString;
									dnString += used.ToString();
									dnY = Convert.ToInt32(dnString);
									// A Y digit that would exceed the height or need too many
									// digits is undone.
									if (dnY > GHeight) { dnY = backY; dnString = backString; }
									else if (dnString.Length > (int)Math.Log10(GHeight) + 1) { dnString = backString; dnY = backY; }
									break;
								}
							}
						}
						else if (used == 10 && dnString != "0" && dnString != "")
						{
							// Enter needs pending digits: in X it accepts what was typed and moves
							// to Y; in Y it fires at (dnX, dnY).
							if (dnMode == 0) { dnMode = 1; }
							else 
							{
								dnMode = 0;
								for (int i = 0; i < target.Count; i++)
								{
									// Only a live, unhit target in Mode 0 at that exact cell
									// counts; Mode 1 starts the ring animation in Draw.
									if (dnX == target[i].X && dnY == target[i].Y && target[i].On && target[i].Mode == 0 && !target[i].Broke)
									{
										target[i].Broke = true;
										target[i].Mode = 1;
										// Gain is (Rest*sqrt(level+1) + sqrt(combo)*sqrt(level+1))
										// truncated, times 15; Rest 3, level 0, combo 4 gives
										// (3+2)*15 = 75.
										pluScore += (int)((target[i].Rest*Math.Sqrt(SelMy+1) + Math.Sqrt(combo)*Math.Sqrt(SelMy+1)))*15;
										combo++;
										if (ssBuffer[1].CurrentPlayPosition == 0)
										{
											ssBuffer[1].Stop();
											ssBuffer[1].CurrentPlayPosition = 0;
											ssBuffer[1].Volume = 0;
											ssBuffer[1].Pan = 0;
											ssBuffer[1].Play(0, SlimDX.DirectSound.PlayFlags.None);
										}
									}
								}
							}
							dnString = "";
						}
						else if (used == 11) {dnString = ""; dnMode = 0; dnX = 0; dnY = 0;}
					}
					
					else if(gameMode== 5)
					{
						// Name entry reads coordinates with the same rules but no target match,
						// and Enter needs no pending digits.
						if (0 <= used && used <= 9)
						{
							while (true)
							{
								if (used > GWidth && used > GHeight) { break; }
								else if (dnMode == 0)
								{
									int backX = dnX;
									dnString += used.ToString();
									dnX = Convert.ToInt32(dnString);
									if (dnX <= GWidth)
									{
										if (dnString.Length >= (int)Math.Log10(GWidth) + 1)
										{
											if (dnString == "00") { dnString = "0"; }
											else { dnX = Convert.ToInt32(dnString.Substring(0, (int)Math.Log10(GWidth) + 1)); dnMode = 1; dnString = ""; }
										}
										break;
									}
									else { dnX = backX; dnMode = 1; dnString = ""; }
								}
								else
								{
									int backY = dnY;
									string backString = dnString;
									dnString += used.ToString();
									dnY = Convert.ToInt32(dnString);
									if (dnY > GHeight) { dnY = backY; dnString = backString; }
									else if (dnString.Length > (int)Math.Log10(GHeight)+1) { dnString = backString; dnY = backY; }
									break;
								}
							}
						}
						else if (used == 10)
						{
							if (dnMode == 0) { dnMode = 1; }
							else 
							{
								// The cell number matches Draw's layout: column 3, row 1 gives 2,
								// the letter C; column 9, row 4 gives 38, BS.
								int num = dnX - 1 + (dnY - 1)*10;
								if (26 <= num && num <= 35){ nowName += ((char)(num - 26 + 48)).ToString(); }
								else if (0 <= num && num <= 25) { nowName += ((char)(num + 65)).ToString(); }
								else if (num == 38) { if (nowName.Length > 0) { nowName = nowName.Substring(0, nowName.Length - 1); } }
								else if (num == 39)
								{
									ssBuffer[1].Stop();
									ssBuffer[1].CurrentPlayPosition = 0;
									ssBuffer[1].Volume = 0;
									ssBuffer[1].Pan = 0;
									ssBuffer[1].Play(0, SlimDX.DirectSound.PlayFlags.None);
									rank = -1;
									// OK rewrites the score file with the new entry inserted.
									StreamWriter writing = new StreamWriter("data/score.zvd");
									for (int i = 0; i < recScore.Length; i++)
									{
										// Inserts above the first stored score the new one
										// reaches, shifting lower entries down and dropping the
										// last.
										if(Convert.ToInt32(recScore[i]) <= nowScore && nowScore > 0)
										{
											for (int j = recScore.Length - 1; j > i; j--)
											{
												recScore[j] = recScore[j-1];
												recName[j] = recName[j-1];
											}
											recScore[i] = string.Format("{0:D6}",nowScore);
											recName[i] = nowName;
											rank = i;
											break;
										}
									}
									string message = "";
									for (int i = 0; i < recScore.Length; i++)
									{
										// Writes score,name pairs each ending with a comma, the
										// layout the constructor parses, run through the same
										// Decoding call.
										message += recScore[i] + "," + recName[i] + ",";
									}
									writing.Write(decode.Decoding(message));
									writing.Close();
									// The large negative score makes setMode case 2 show the
									// ranking instead of opening name entry again.
									nowScore = -1000000;
									gameMode = 2; setMode();
								}
								dnMode = 0;
								dnY = 0;
								dnX = 0;
							}
							dnString = "";
						}
						else if (used == 11) {dnString = ""; dnMode = 0; dnX = 0; dnY = 0;}
					}
				}
			}
		}
		/// <summary>
		/// Releases the keyboard and shuts DirectInput down when the game exits.
		/// </summary>
		protected override void OnExiting(System.EventArgs e)
		{
			keyboard.Unacquire();
			keyboard.Dispose();
			SlimDX.DirectInput.DirectInput.Terminate();
		}
	}
}
