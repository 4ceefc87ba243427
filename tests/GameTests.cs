using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SampleFramework;
using SlimDX.DirectInput;
using SlimDX.DirectSound;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace selrinex.Tests
{
	// Each test starts the game's own main, as main.Main does, in a new folder holding copies of the
	// shipped data files, types keys into its window one a frame, and runs Update and Draw as the
	// game loop does.
	public class GameTests
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		static readonly Assembly Program = typeof(Game).Assembly;
		Game game;

		public GameTests()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			foreach (string data in new[] { "sound", "image", "data" })
			{
				Directory.CreateDirectory(Path.Combine(folder, data));
				foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data)))
				{
					File.Copy(file, Path.Combine(folder, data, Path.GetFileName(file)));
				}
			}
			Directory.SetCurrentDirectory(folder);
		}

		void Start()
		{
			game = (Game)Activator.CreateInstance(Program.GetType("selrinex.main"), 0);
		}

		static object Get(object owner, string field)
		{
			return owner.GetType().GetField(field, Members).GetValue(owner);
		}

		object Get(string field)
		{
			return Get(game, field);
		}

		int Mode { get { return (int)Get("gameMode"); } }
		int Score { get { return (int)Get("nowScore") + (int)Get("pluScore"); } }
		object Target { get { return ((IList)Get("target"))[0]; } }

		SecondarySoundBuffer Sound(int index)
		{
			return ((List<SecondarySoundBuffer>)Get("ssBuffer"))[index];
		}

		static object Enigma(string method, object argument)
		{
			object enigma = Activator.CreateInstance(Program.GetType("selrinex.enigma"));
			return enigma.GetType().GetMethod(method).Invoke(enigma, new[] { argument });
		}

		void Key(Keys key)
		{
			typeof(Control).GetMethod("OnKeyDown", Members).Invoke(game.Window, new object[] { new KeyEventArgs(key) });
		}

		void Frame()
		{
			typeof(Game).GetMethod("Update", Members).Invoke(game, new object[] { new GameTime() });
			typeof(Game).GetMethod("Draw", Members).Invoke(game, new object[] { new GameTime() });
		}

		void Press(params Keys[] keys)
		{
			foreach (Keys key in keys)
			{
				Key(key);
				Frame();
			}
		}

		void Type(string digits)
		{
			foreach (char digit in digits) { Press(Keys.D0 + (digit - '0')); }
		}

		void AwaitTarget()
		{
			while (!(bool)Get(Target, "On") || (int)Get(Target, "Mode") != 0 || (int)Get("pluScore") != 0) { Frame(); }
		}

		// Waits for a new target with no score left to roll, types its coordinates and fires.
		int HitTarget()
		{
			AwaitTarget();
			Type(string.Format((int)Get("GWidth") < 10 ? "{0}{1}" : "{0:D2}{1:D2}", Get(Target, "X"), Get(Target, "Y")));
			int rest = (int)Get(Target, "Rest");
			Press(Keys.Return);
			return rest;
		}

		void EndRound()
		{
			while (Mode == 1) { Frame(); }
		}

		[Fact]
		public void StartLoadsTheDataAndShowsTheTitleMenu()
		{
			Start();
			Assert.Equal("Decartes", game.Window.Text);
			Assert.Equal(new Size(800, 600), game.Window.ClientSize);
			Assert.Equal(6, ((IList)Get("ssBuffer")).Count);
			Assert.True(Sound(0).IsPlaying && Sound(0).IsLooping);
			Assert.Equal("J", ((string[])Get("recName"))[9]);
			Assert.Equal(0, Mode);
			Assert.Equal("PLAY", ((string[])Get("menu"))[0]);
		}

		[Fact]
		public void TitleMenuMovesTheSelectionOpensEachScreenAndQuits()
		{
			Start();
			Press(Keys.Down);
			Assert.Equal(1, Get("SelMy"));
			Assert.True(Sound(4).IsPlaying);
			Press(Keys.D3);
			Assert.Equal(2, Get("SelMy"));
			Press(Keys.Up, Keys.Return);
			Assert.Equal(2, Mode);
			for (int item = 0; item < 3; item++)
			{
				Start();
				Press(Keys.D1 + item, Keys.Return);
				Assert.Equal(new[] { 3, 2, 4 }[item], Mode);
			}
			foreach (Keys[] keys in new[] { new[] { Keys.D4, Keys.Return }, new[] { Keys.Return, Keys.Escape } })
			{
				Start();
				Array.ForEach(keys, Key);
				game.Run();
				Assert.True(((Device<KeyboardState>)Get("keyboard")).Poll().IsFailure);
			}
		}

		[Fact]
		public void LevelSelectOpensEachGridAndReturns()
		{
			for (int level = 0; level < 3; level++)
			{
				Start();
				Press(Keys.D1, Keys.Return, Keys.D1 + level, Keys.Return);
				Assert.Equal(1, Mode);
				Assert.Equal(new[] { 5, 10, 20 }[level], Get("GWidth"));
				Assert.Equal(560 / (int)Get("GHeight"), Get("wx"));
			}
			Start();
			Press(Keys.D1, Keys.Return, Keys.D4, Keys.Return);
			Assert.Equal(0, Mode);
		}

		[Fact]
		public void RoundScoresAHitAndEndsAfterTheTimeLimit()
		{
			Start();
			Press(Keys.D1, Keys.Return, Keys.D1, Keys.Return);
			Assert.True(Sound(5).IsPlaying);
			int rest = HitTarget();
			Assert.Equal(rest * 15, Score);
			Assert.Equal(1, Get("combo"));
			Assert.True(Sound(1).IsPlaying);
			Stopwatch clock = Stopwatch.StartNew();
			EndRound();
			Assert.InRange(clock.Elapsed.TotalSeconds, 58, 61);
			Assert.True(Sound(2).IsPlaying && Sound(3).IsPlaying && Sound(0).IsPlaying && !Sound(5).IsPlaying);
			Assert.Equal(0, Get("combo"));
			Assert.True((int)Get("nowScore") > 0);
			// No target is lit on this grid to be carried into the next round on another.
			Assert.False((bool)Get(Target, "On"));
		}

		[Fact]
		public void RecordsReturnOnlyOnceAllTenShow()
		{
			Start();
			Press(Keys.D2, Keys.Return, Keys.Return);
			Assert.Equal(2, Mode);
			for (int i = 0; i < 40; i++) { Frame(); }
			Press(Keys.Return);
			Assert.Equal(0, Mode);
		}

		[Fact]
		public void NewRecordIsWrittenAtItsRankAndTheLastDropsOff()
		{
			string table = "999999,P,999999,Q,";
			for (char name = 'R'; name <= 'Y'; name++) { table += "000001," + name + ","; }
			File.WriteAllText("data/score.zvd", (string)Enigma("Decoding", table));
			Start();
			Press(Keys.D1, Keys.Return, Keys.D1, Keys.Return);
			HitTarget();
			EndRound();
			Assert.Equal(5, Mode);
			string score = ((int)Get("nowScore")).ToString("D6");
			Type("011");
			Press(Keys.Return);
			Type("104");
			Press(Keys.Return);
			Assert.Equal(2, Mode);
			Assert.Equal(2, Get("rank"));
			string written = (string)Enigma("Decoding", File.ReadAllText("data/score.zvd"));
			Assert.Equal(table.Substring(0, 18) + score + ",A," + table.Substring(18, 63), written);
		}

		[Fact]
		public void InformationReturnsOnEnter()
		{
			Start();
			Press(Keys.D3, Keys.Return);
			Assert.Equal(4, Mode);
			Press(Keys.Return);
			Assert.Equal(0, Mode);
		}

		[Fact]
		public void EnigmaRestoresAScrambledFileAndString()
		{
			byte[] plain = Encoding.ASCII.GetBytes("a file longer than the key");
			File.WriteAllBytes("plain", plain);
			byte[] scrambled = (byte[])Enigma("OpenFile", "plain");
			Assert.NotEqual(plain, scrambled);
			File.WriteAllBytes("scrambled", scrambled);
			Assert.Equal(plain, Enigma("OpenFile", "scrambled"));
			string line = "000123,NAME,";
			Assert.NotEqual(line, Enigma("Decoding", line));
			Assert.Equal(line, Enigma("Decoding", Enigma("Decoding", line)));
		}

		[Fact]
		public void CoordinateEntryRules()
		{
			Start();
			Press(Keys.D1, Keys.Return, Keys.D3, Keys.Return);
			// "00" is no X: it stays "0" and Enter does not move on to Y.
			Type("00");
			Press(Keys.Return);
			Assert.Equal("0", Get("dnString"));
			Assert.Equal(0, Get("dnMode"));
			Press(Keys.Back);
			// 25 overflows the width 20: X stays 2 and the 5 starts Y; Y 56 is above the height.
			Type("256");
			Assert.Equal(2, Get("dnX"));
			Assert.Equal(5, Get("dnY"));
			Assert.Equal(1, Get("dnMode"));
			Press(Keys.Back);
			Assert.Equal("", Get("dnString"));
			Assert.Equal(0, (int)Get("dnX") + (int)Get("dnY") + (int)Get("dnMode"));
		}

		[Fact]
		public void HitScoreAndMissPenaltyFollowLevelAndCombo()
		{
			Start();
			Press(Keys.D1, Keys.Return, Keys.D2, Keys.Return);
			for (int combo = 0; combo < 2; combo++)
			{
				AwaitTarget();
				int before = Score;
				int rest = HitTarget();
				Assert.Equal((int)(rest * Math.Sqrt(2) + Math.Sqrt(combo) * Math.Sqrt(2)) * 15, Score - before);
			}
			while ((int)Get("pluScore") != 0) { Frame(); }
			int beforeMiss = Score;
			while ((int)Get("combo") > 0) { Frame(); }
			Assert.Equal(beforeMiss - 20, Score);
		}

		[Fact]
		public void NameGridTypesLettersAndDigitsAndSkipsTheBlankCells()
		{
			Start();
			Press(Keys.D1, Keys.Return, Keys.D1, Keys.Return);
			HitTarget();
			EndRound();
			foreach (string[] step in new[] { new[] { "011", "A" }, new[] { "064", "A9" }, new[] { "074", "A9" }, new[] { "084", "A9" }, new[] { "094", "A" } })
			{
				Type(step[0]);
				Press(Keys.Return);
				Assert.Equal(step[1], Get("nowName"));
			}
		}

		[Fact]
		public void ScoreTableParseKeepsAnEmptyNameAndStopsAtAnEmptyScore()
		{
			File.WriteAllText("data/score.zvd", (string)Enigma("Decoding", "000300,AB,,000100,CD,"));
			Start();
			Assert.Equal("AB", ((string[])Get("recName"))[0]);
			Assert.Null(((string[])Get("recScore"))[1]);
			File.WriteAllText("data/score.zvd", (string)Enigma("Decoding", "000300,,000100,CD,"));
			Start();
			Assert.Equal("", ((string[])Get("recName"))[0]);
			Assert.Equal("000100", ((string[])Get("recScore"))[1]);
		}
	}
}
