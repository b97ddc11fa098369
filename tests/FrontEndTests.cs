/*
 * Drives the whole game through its front-end pages with the virtual pad and SDL key events, and
 * checks the options, cheats, save file and trial locks. Each test gives Drive a list of steps,
 * and Drive puts three steps in front of them: wait for the splash's Main state with the curtains
 * hidden, press A, and wait for the front end to be active. Drive then calls the current step once
 * a frame and moves on when it returns true. At waits for a page, Later acts six frames on, and
 * Press and Key hold an input until the game reads it down and then up. Game state is read by
 * reflection through Harness.Get, and the last test restores the static trial flag that the other
 * tests rely on.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using IxviLix.BelrenexTrc;
using IxviLix.Data;
using IxviLix.Gameplay;
using IxviLix.Menu.Control;
using Xunit;

namespace IxviLix.Tests
{
	public class FrontEndTests
	{
		/// <summary>
		/// SDL key codes for Pad.Key: Return and the arrow keys.
		/// </summary>
		const int Enter = 13, Up = 0x40000052, Down = 0x40000051;
		/// <summary>
		/// PUp and PDown are the d-pad, named apart from the arrow-key codes above.
		/// </summary>
		const Pad.B A = Pad.B.A, B = Pad.B.B, X = Pad.B.X, Y = Pad.B.Y, PUp = Pad.B.Up, PDown = Pad.B.Down, Left = Pad.B.Left, Right = Pad.B.Right;

		/// <summary>
		/// Runs MyApp, pressing A once the splash can be skipped, then each step in turn until it
		/// returns true.
		/// </summary>
		static void Drive(params Func<MyApp, bool>[] steps)
		{
			int i = 0;
			// The lead-in steps go first, so every test's own steps start on the front end.
			steps = new Func<MyApp, bool>[] {
				app => Harness.Get(Harness.States(app).SplashScreen, "state").ToString() == "Main" && !Harness.States(app).StageCurtains.IsVisible,
				Press(A), app => Harness.States(app).FrontEnd.IsActive }.Concat(steps).ToArray();
			// At most one step finishes per frame, and the run ends once the last step returns
			// true or fails after 1200 frames.
			Harness.Run((app, frame) =>
			{
				// A step that has returned true is not called again, so the counters kept inside
				// Later and Hold serve that one step.
				if (steps[i](app)) i++;
				return i == steps.Length;
			}, 1200);
		}

		/// <summary>
		/// Harness.Page gives null until a page is fully open, so this waits out the page's
		/// opening.
		/// </summary>
		static Func<MyApp, bool> At(string page) { return app => Harness.Page(app) == page; }

		/// <summary>
		/// Acts 6 frames after the previous step, so the page's controls are open and a press is read.
		/// </summary>
		static Func<MyApp, bool> Later(Action<MyApp> act) { int n = 0; return app => { if (++n < 6) return false; act(app); return true; }; }

		/// <summary>
		/// Presses 6 frames after the previous step and holds until the game reads the input down,
		/// then lets go until it reads it up: SDL takes in the pad and keys once per tick, and a
		/// slow tick runs several updates.
		/// </summary>
		static Func<MyApp, bool> Hold(Action<int> hold, UserInput.Inputs input)
		{
			// n counts this step's frames; seen records that the game has read the input down
			// since the press.
			int n = 0;
			bool seen = false;
			return app =>
			{
				bool down = Harness.Get<InputMngr>(app, "input").Pads[0].IsDown(input);
				if (++n == 6) hold(1000);
				// The n > 6 test ignores a down reading from before the press. For example:
				// pressed at frame 6, read down at 8 and let go, read up at 9, and the step is
				// done.
				if (n > 6 && down && !seen) { seen = true; hold(0); }
				return seen && !down;
			};
		}
		/// <summary>
		/// The input waited on is the button's own name parsed as UserInput.Inputs, so each Pad.B
		/// pressed this way needs an input of the same name.
		/// </summary>
		static Func<MyApp, bool> Press(Pad.B b) { return Hold(f => Pad.Press(b, f), Enum.Parse<UserInput.Inputs>(b.ToString())); }
		static Func<MyApp, bool> Key(int k, UserInput.Inputs input) { return Hold(f => Pad.Key(k, f), input); }

		static bool Title(MyApp app)
		{
			// Start is pressed on every frame while press_start is open, until the title page is
			// fully open.
			if (Harness.Page(app) == "press_start") Pad.Press(Pad.B.Start);
			return Harness.Page(app) == "title";
		}

		static string Selected(MyApp app, string page) { return Harness.Menus(app).Dialogs[page].GetSelected(); }
		static Options Opts(MyApp app) { return Harness.Get<Options>(app, "options"); }
		static Gfx.Assets Assets(MyApp app) { return Harness.Get<Gfx.Assets>(app, "assets"); }
		static string[] SaveFile() { return File.ReadAllLines(Path.Combine(Harness.SaveDir, "sam test 1")); }
		/// <summary>
		/// Each value is on the line after its key.
		/// </summary>
		static string Saved(string key) { string[] l = SaveFile(); return l[Array.IndexOf(l, key) + 1]; }
		/// <summary>
		/// The composite index is the line just before "#highscores", which is "21" in the default
		/// file below.
		/// </summary>
		static string SavedCompIdx() { string[] l = SaveFile(); return l[Array.IndexOf(l, "#highscores") - 1]; }
		static float CategoryVolume(MyApp app, string name) { return Harness.Get<float[]>(app.Audio.audioEngine.GetCategory(name), "_volume")[0]; }
		static string AnimState(MyApp app) { return Harness.Get(Harness.Menus(app), "animState").ToString(); }
		static Gfx.AnimatedPic[] Kittens(MyApp app) { return Harness.Get<Gfx.AnimatedPic[]>(Harness.Menus(app), "animKittens"); }

		[Fact]
		public void PressStartChoosesStorageWritesDefaultsAndTheSaveFileRoundTrips()
		{
			// Cleared so that Start on press_start has to choose the main player and the storage.
			BelrenexMiscData.MainPlayerIdxValid = false;
			Drive(At("press_start"), Later(app =>
			{
				Assert.False(app.BelrenexFile.saveDevice.HasValidStorageDevice);
				Assert.False(File.Exists(Path.Combine(Harness.SaveDir, "sam test 1")));
			}), Title, Later(app =>
			{
				InputMngr input = Harness.Get<InputMngr>(app, "input");
				Assert.Same(input.Pads[0], input.Main);
				Assert.Equal(PlayerIndex.One, BelrenexMiscData.MainPlayerIdx);
				Assert.True(app.BelrenexFile.saveDevice.HasValidStorageDevice);
				// One unused high-score entry takes nine lines, and there are 12 tables of
				// HighScores.entryTotal entries.
				string[] empty = { "False", "___", "-1", "-1", "3", "False", "False", "False", "False" };
				Assert.Equal(new[] { "#version", "2", "#options", "smooth_pixels", "True", "cheat1", "False", "cheat2", "False", "cheat3", "False",
					"cheat4", "False", "cheat5", "False", "cheat6", "False", "stretch_image", "0", "volume", "4", "21", "#highscores" }
					.Concat(Enumerable.Repeat(empty, 12 * HighScores.entryTotal).SelectMany(e => e)).Append("#end"), SaveFile());

				// Written by the game's own Save, read back into fresh options and score tables.
				Options options = Opts(app);
				Gfx.Assets assets = Assets(app);
				var levels = Harness.States(app).PlayingGame.Levels;
				options.Ints["volume"] = 1;
				options.Ints["stretch_image"] = 2;
				options.Bools["smooth_pixels"] = false;
				options.Bools["cheat4"] = true;
				assets.comp_idx = 18;
				var entry = new SingleHighScoreEntry { VisibleName = "Tester", LivesLeft = 2, ProgressFarthest = 100, Medal = SingleHighScoreEntry.Medals.Silver, IsWiggled = true, isUsed = true };
				// 0 is the place the entry takes in the level's empty table.
				Assert.Equal(0, levels[3].HighScores.AttemptAddRecord(entry));
				app.BelrenexFile.Save(levels, options);
				Assert.Equal("True", Saved("cheat4"));

				// The composite index and the score tables are reset first, so the values checked
				// after Load can only have come from the file.
				var loaded = new Options(assets, app.Audio, app);
				assets.comp_idx = 0;
				foreach (Level l in levels.Where(l => l.HighScores != null)) l.HighScores = new HighScores();
				app.BelrenexFile.Load(levels, loaded);
				Assert.True(loaded.EverLoaded);
				Assert.Equal(1, loaded.Ints["volume"]);
				// Volume 1 gives the Music category 0.25, a quarter per step, as 3 gives 0.75 in
				// the options test.
				Assert.Equal(0.25f, CategoryVolume(app, "Music"));
				Assert.False(loaded.Bools["smooth_pixels"]);
				// cheat4 was saved as True yet loads as False.
				Assert.False(loaded.Bools["cheat4"]);
				// The saved stretch of 2 loads as 0 when the screen's resolution is a perfect
				// upscale.
				Assert.Equal(app.IsScreenResPerfectUpscale ? 0 : 2, loaded.Ints["stretch_image"]);
				Assert.Equal(18, assets.comp_idx);
				// Index 18 picks the texture numbered 19 (index 5 picks comp_06 in the cheat
				// test).
				Assert.Same(assets.Tex("comp_19"), assets.Tex("comp_char"));
				SingleHighScoreEntry e = levels[3].HighScores.Entries[0];
				Assert.Equal(("Tester", 2, 100, SingleHighScoreEntry.Medals.Silver, true, false, false, false),
					(e.VisibleName, e.LivesLeft, e.ProgressFarthest, e.Medal, e.IsWiggled, e.IsGlared, e.IsSpedUp, e.IsChameleoned));
				Assert.True(e.isUsed);
				Assert.False(levels[3].HighScores.Entries[1].isUsed || levels[2].HighScores.Entries[0].isUsed);

				// A file with an unknown line and no end marker loads as far as it goes.
				File.WriteAllLines(Path.Combine(Harness.SaveDir, "sam test 1"), SaveFile().Where(l => l != "#end").Prepend("#unknown"));
				loaded = new Options(assets, app.Audio, app);
				// Run on a task with a ten-second wait, so a Load that never returns fails the
				// test instead of hanging it.
				Assert.True(System.Threading.Tasks.Task.Run(() => app.BelrenexFile.Load(levels, loaded)).Wait(10000));
				Assert.True(loaded.EverLoaded);
			}));
		}

		[Fact]
		public void TitleMenuMovesOpensAndGoesBackFromTheKeyboard()
		{
			// Down, Down, Up ends on cheats; 'z' acts as A and 's' as B; going back keeps cheats
			// selected; and Up twice passes the first item and wraps round to quit.
			Drive(At("press_start"), Key(Enter, UserInput.Inputs.Start), At("title"), Key(Down, UserInput.Inputs.Down), Key(Down, UserInput.Inputs.Down),
				Key(Up, UserInput.Inputs.Up), Later(app => Assert.Equal("cheats", Selected(app, "title"))), Key('z', UserInput.Inputs.A), At("cheats"),
				Key('s', UserInput.Inputs.B), At("title"), Later(app => Assert.Equal("cheats", Selected(app, "title"))),
				Key(Up, UserInput.Inputs.Up), Key(Up, UserInput.Inputs.Up), Later(app => Assert.Equal("quit", Selected(app, "title"))));
		}

		[Fact]
		public void OptionsSetVolumeStretchAndSmoothingAndAreSavedOnLeaving()
		{
			// Two downs and A open options; there, Down and Left lower the volume from the default
			// 4 to 3.
			Drive(Title, Press(PDown), Press(PDown), Press(A), At("options"), Press(PDown), Press(Left), Later(app =>
			{
				Assert.Equal(3, Opts(app).Ints["volume"]);
				Assert.Equal(0.75f, CategoryVolume(app, "Default"));
				Assert.Equal(0.75f, CategoryVolume(app, "Music"));
			}), Press(PDown), Press(A), Press(PDown), Press(A), Later(app =>
			{
				Assert.Equal(1, Opts(app).Ints["stretch_image"]);
				Assert.False(Opts(app).Bools["smooth_pixels"]);
				// The change is not written yet while the page is open; leaving with B saves it.
				Assert.Equal("4", Saved("volume"));
			}), Press(B), At("title"), Later(app =>
			{
				Assert.Equal(new[] { "3", "1", "False" }, new[] { Saved("volume"), Saved("stretch_image"), Saved("smooth_pixels") });
				Assert.False(Opts(app).IsDirty);
			}));
		}

		[Fact]
		public void SillinessTogglesTheCheatFlags()
		{
			// The final A before the check toggles cheat5 on, so the A after the check, on the
			// same control, turns it off again.
			Drive(Title, Press(PDown), Press(A), At("cheats"), Press(PDown), Press(A), Press(PDown), Press(A), Press(PDown), Press(Right),
				Press(PDown), Press(A), Later(app =>
				{
					var b = Opts(app).Bools;
					Assert.Equal(new[] { true, false, true, true, true, false }, new[] { b["cheat1"], b["cheat2"], b["cheat3"], b["cheat4"], b["cheat5"], b["cheat6"] });
				}), Press(A), Later(app => Assert.False(Opts(app).Bools["cheat5"])));
		}

		[Fact]
		public void CheatCodeOpensTheArtistPageWithTheMascotAloneAndSavesThePortrait()
		{
			// Waits for the menu's animations to be on before the sizes and positions are read.
			Func<MyApp, bool> animsOn = app => AnimState(app) == "On";
			Drive(At("press_start"), animsOn, Later(app =>
			{
				Assert.Equal(2, Harness.Get<int>(Harness.Menus(app), "animsToShow"));
				Assert.True(Harness.Get<Gfx.AnimatedPic>(Harness.Menus(app), "animCat").IsFullyOnScreen);
				Assert.All(Kittens(app), k => Assert.True(k.IsFullyOnScreen));
			}), Title, Press(Y), Press(X), Press(Y), Press(X), Press(X), At("cheatchar"), animsOn, Later(app =>
			{
				Assert.Equal(1, Harness.Get<int>(Harness.Menus(app), "animsToShow"));
				var cat = Harness.Get<Gfx.AnimatedPic>(Harness.Menus(app), "animCat");
				Assert.True(cat.IsFullyOnScreen);
				Assert.All(Kittens(app), k => Assert.False(k.IsOnScreen));
				Assert.Equal(5, Assets(app).comp_idx);
				Assert.Same(Assets(app).Tex("comp_06"), cat.Tex);
				Assert.Equal("Artist Five", Harness.Get<string>(Harness.Menus(app).Dialogs["cheatchar"].Controls["text1"], "message"));
				// The file keeps the old index 21 until the page is left, and then it holds 5.
				Assert.Equal("21", SavedCompIdx());
			}), Press(B), At("title"), Later(app => Assert.Equal("5", SavedCompIdx())));
		}

		[Fact]
		public void CreditsPageOpensWithItsScroller()
		{
			int scroll = 0;
			Func<MyApp, ScrollText> scroller = app => (ScrollText)Harness.Menus(app).Dialogs["credits"].Controls["scroller"];
			Drive(Title, Press(PDown), Press(PDown), Press(PDown), Press(A), At("credits"), Later(app =>
			{
				Assert.Contains("Game by Sam Porter", Harness.Get<string>(scroller(app), "message"));
				scroll = Harness.Get<int>(scroller(app), "scroll");
			}), Later(app => Assert.Equal(scroll + 12, Harness.Get<int>(scroller(app), "scroll"))));
		}

		[Fact]
		public void ConfirmQuitShowsThePleaInTrialAndExitsTheGame()
		{
			// Up from the first title item wraps round to quit.
			Drive(Title, Press(PUp), Press(A), At("confirm_quit"), Later(app =>
			{
				Assert.True(Guide.IsTrialMode);
				string message = Harness.Get<string>(Harness.Menus(app).Dialogs["confirm_quit"].Controls["scroller"], "message");
				Assert.StartsWith("Please buy this game. It's cheaper than rhinoplasty.", message.Trim());
				Assert.EndsWith("Dinosaurs are so cool.     Dinosaurs.", message);
			}), Press(PDown), Later(app => Pad.Press(A, 1000)), app => Harness.Get<bool>(app, "_shouldExit"));
		}

		[Fact]
		public void ChooseLevelRefusesALockedStageAndPlaysAnOpenOne()
		{
			Func<MyApp, Base> table = app => Harness.Menus(app).Dialogs["choose_level"].Controls["high_score_table"];
			// Right moves to the second level, which is locked in trial mode.
			Drive(Title, Press(A), At("choose_level"), Press(PDown), Press(Right), app => Harness.Get<bool>(table(app), "isLocked"), Later(app =>
			{
				var msgs = Harness.Get<string[,]>(table(app), "lockedMsgs");
				int idx = Harness.Get<int>(table(app), "lockedMsgIdx");
				Assert.Equal("Buy now to unlock this level", msgs[idx, 0] + " " + msgs[idx, 1] + " " + msgs[idx, 2]);
				Assert.Same(Harness.States(app).PlayingGame.Levels[1], Harness.Get(table(app), "level"));
			}), Press(A), Later(app =>
			{
				Assert.False(Harness.States(app).StageCurtains.IsVisible);
				Assert.Equal("choose_level", Harness.Page(app));
			}), Press(Left), Press(A), app => Harness.States(app).PlayingGame.IsActive, Later(app =>
			{
				Assert.False(Harness.States(app).FrontEnd.IsActive);
				Assert.Same(Harness.States(app).PlayingGame.Levels[0], Harness.Get(Harness.States(app).PlayingGame, "currentLevel"));
			}));
		}

		[Fact]
		public void TrialLocksEightStagesUntilBought()
		{
			var unlocks = new Unlocks(null);
			Func<int, bool> open = i => unlocks.IsAvailable("play_" + i.ToString("00"));
			try
			{
				// In trial, two of every three stages are locked: with stages 0 to 11, each index
				// with i % 3 != 0.
				Assert.Equal(new[] { 1, 2, 4, 5, 7, 8, 10, 11 }, Enumerable.Range(0, 12).Where(i => !open(i)));
				Assert.True(unlocks.IsAvailable("cheat1") && unlocks.IsAvailable("cheat5"));
				Guide.IsTrialMode = false;
				Assert.All(Enumerable.Range(0, 12), i => Assert.True(open(i)));
			}
			finally
			{
				// Trial mode is static and other tests expect it on, so it is restored even when a
				// check fails.
				Guide.IsTrialMode = true;
			}
		}
	}
}
