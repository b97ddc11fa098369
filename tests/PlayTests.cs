using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using IxviLix.Gameplay;
using IxviLix.Gamestates;
using IxviLix.Menu;
using IxviLix.Plans;
using IxviLix.Plans.Exports;
using Xunit;

namespace IxviLix.Tests
{
	/// <summary>
	/// Stages as played, with their pause, editor and music, and the rules under them: the stage's
	/// end, its length and its checkpoints.
	/// </summary>
	public class PlayTests
	{
		int next;
		bool played;

		// Taps a button unless the last tap is still held or only just let go.
		void Tap(int f, Pad.B b)
		{
			if (f >= next)
			{
				Pad.Press(b);
				next = f + 5;
			}
		}

		// From the splash through press start and Rescue Kittens to stage 1, at double speed with
		// the Laxative silliness if asked; true from the frame it plays.
		bool ToStage1(MyApp app, int f, bool laxative = false)
		{
			StateMngr s = Harness.States(app);
			Harness.Get<Data.Options>(app, "options").Bools["cheat4"] = laxative;
			string page = s.SplashScreen.IsActive ? "splash" : Harness.Page(app);
			played |= s.PlayingGame.IsActive;
			if (played)
				return true;
			if (page == "choose_level" && Harness.Menus(app).Dialogs[page].GetSelected() == "return")
				Tap(f, Pad.B.Down);
			else if (page != null)
				Tap(f, Pad.B.A);
			return false;
		}

		static string State(PlayingGame pg) { return Harness.Get(pg, "state").ToString(); }

		static Level Stage(MyApp app) { return Harness.Get<Level>(Harness.States(app).PlayingGame, "currentLevel"); }

		static CharacterMessage Msg(MyApp app) { return Harness.Get<CharacterMessage>(Harness.States(app).PlayingGame, "charMsg"); }

		static string MsgText(MyApp app) { return Harness.Get<string>(Msg(app), "textWindow.text"); }

		// Steers each kitten (Y, X, A) to the lane its turn columns give: the bottom one before the
		// first, then the other at each; skips every fully open message with A.
		void Steer(MyApp app, int f, params int[][] turns)
		{
			Pad.B[] keys = { Pad.B.Y, Pad.B.X, Pad.B.A };
			if (Msg(app).IsFullyOpen)
				Tap(f, Pad.B.A);
			else if (State(Harness.States(app).PlayingGame) == "Playing")
				for (int k = 0; k < turns.Length; k++)
				{
					Kitten kit = Stage(app).Rivers[k].Kitten;
					if (Harness.Get<bool>(kit, "requestAtTop") != (turns[k].Count(c => c <= kit.Progress / 16) % 2 == 1))
						Tap(f, keys[k]);
				}
		}

		[Fact]
		public void Stage1SteeredToTheBoatsGivesANewHighScore()
		{
			var hints = new List<int>();
			var victory = new List<string>();
			int firstCheckpoint = 0, lives = 0, winMusic = 0;
			bool boats = false;
			Level level = null;
			MyApp game = Harness.Run((app, f) =>
			{
				if (!ToStage1(app, f, true))
					return false;
				PlayingGame pg = Harness.States(app).PlayingGame;
				if (!pg.IsActive)
					return Harness.Page(app) == "choose_level";
				level = Stage(app);
				int hint = Harness.Get<int>(pg, "tutorial.msgIdx");
				if (State(pg) == "TutorialMessage" && !hints.Contains(hint))
					hints.Add(hint);
				if (firstCheckpoint == 0)
					firstCheckpoint = Harness.Get<int>(level.Rivers[0].Kitten, "checkpointIdx");
				boats |= level.Rivers.All(r => r.KittenState == Kitten.States.PreCompleted);
				if (State(pg) == "Success" && Msg(app).IsFullyOpen && !victory.Contains(MsgText(app)))
				{
					victory.Add(MsgText(app));
					lives = Harness.Get<Osd>(pg, "osd").LivesLeft;
					winMusic = Harness.Get<int>(app.Audio, "musicIdx");
				}
				// The plan author's winning steering of stage 1.
				Steer(app, f, new[] { 22, 46, 93 }, new int[0], new[] { 64 });
				return false;
			}, 2600);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, hints);
			Assert.InRange(firstCheckpoint, 29, 30); // the flag at column 30, past the first obstacle
			Assert.True(boats);
			Assert.Equal(new[] { "Congrats on\nreaching the end!", "But this was only a tutorial rescue..." }, victory);
			Assert.Equal(9, lives);
			Assert.Equal(6, winMusic);
			Assert.Equal(1, Harness.Get<int>(game.Audio, "musicIdx"));
			Assert.Equal("New Tutorial Rescue High Score!", Harness.Get<string>(Harness.Menus(game).Dialogs["choose_level"].Controls["scroller"], "message").Trim());
			SingleHighScoreEntry best = level.HighScores.Entries[0];
			Assert.Equal(Environment.UserName, best.VisibleName);
			Assert.Equal(SingleHighScoreEntry.Medals.Gold, best.Medal);
			Assert.Contains("True\n" + Environment.UserName + "\n9\n100\n0\n", File.ReadAllText(Path.Combine(Harness.SaveDir, "sam test 1")));
		}

		[Fact]
		public void CrashesCostLivesUntilGameOver()
		{
			int[] atFlag = null;
			int lives = 0;
			string line = null;
			var gameOver = new List<string>();
			Harness.Run((app, f) =>
			{
				if (!ToStage1(app, f, true))
					return false;
				PlayingGame pg = Harness.States(app).PlayingGame;
				if (!pg.IsActive)
					return Harness.Page(app) == "choose_level";
				Osd osd = Harness.Get<Osd>(pg, "osd");
				if (atFlag == null && osd.LivesLeft < 9)
				{
					// The first crash, at the lower lane's obstacle (column 44), past the flag at 30.
					atFlag = Stage(app).Rivers.Select(r => r.Kitten.Progress / 16).ToArray();
					lives = osd.LivesLeft;
					line = MsgText(app);
					osd.LivesLeft = 0; // straight to the last life: the eight crashes between take this path
				}
				if (State(pg) == "Fail" && Msg(app).IsFullyOpen && !gameOver.Contains(MsgText(app)))
					gameOver.Add(MsgText(app));
				// The top kitten goes round the first obstacle to the flag, then stays in the lane
				// blocked further on.
				Steer(app, f, new int[0]);
				return false;
			}, 1800);
			Assert.Equal(8, lives);
			Assert.Equal(new[] { 30, 30, 30 }, atFlag);
			Assert.Equal("Protect the kittens!", line);
			Assert.Equal(new[] { "You failed the\ntutorial level?", "That's OK!\nTry again!" }, gameOver);
		}

		[Fact]
		public void StartPausesPlayUntilStartOrBAndCanExitToTheFrontEnd()
		{
			int phase = 0, frozenAt = -1;
			string items = null;
			bool frozen = true;
			int pointerPixels = -1;
			Harness.Run((app, f) =>
			{
				if (!ToStage1(app, f))
					return false;
				StateMngr s = Harness.States(app);
				IngamePause pause = s.IngamePause;
				DialogMngr menus = Harness.Get<DialogMngr>(pause, "dialogMngr");
				DialogBase menu = menus.Dialogs["options"];
				bool open = pause.IsActive && menus.IsFullyOpen("options");
				int progress = Stage(app).Rivers[0].CameraProgress;
				if (open)
					items = items ?? string.Join("|", menu.Controls.Values.Select(c => Harness.Get(c, "text")));
				frozenAt = pause.IsActive ? (frozenAt < 0 ? progress : frozenAt) : -1;
				frozen &= frozenAt < 0 || progress == frozenAt;
				if (pointerPixels < 0 && pause.IsActive && Harness.Get(pause, "state").ToString() == "Unpausing")
				{
					// The page shown while the pause closes has no control, so its pointer draws nothing.
					var gfx = Harness.Get<Gfx.Data>(app, "gfx");
					var target = new Gfx.Target(gfx, 480, 270, false);
					target.SetAsRenderTarget(true);
					app.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Transparent);
					target.Sprites.Use(true);
					menus.Dialogs["blank"].Render(gfx);
					target.Sprites.Use(false);
					target.SetAsRenderTarget(false);
					var px = new Microsoft.Xna.Framework.Color[480 * 270];
					((Microsoft.Xna.Framework.Graphics.RenderTarget2D)target.Texture).GetData(px);
					pointerPixels = px.Count(c => c.A > 0);
				}
				// Start opens, Start closes; Start opens, B closes; Start opens, Exit To Main Menu.
				if (phase % 2 == 0)
				{
					if (!pause.IsActive && !s.StageCurtains.IsVisible)
						Tap(f, Pad.B.Start);
					phase += open ? 1 : 0;
				}
				else if (phase < 5)
				{
					if (open)
						Tap(f, phase == 3 ? Pad.B.B : Pad.B.Start);
					phase += pause.IsActive ? 0 : 1;
				}
				else if (open)
					Tap(f, menu.GetSelected() == "quit" ? Pad.B.A : Pad.B.Down);
				return phase == 5 && !s.PlayingGame.IsActive && Harness.Page(app) == "press_start";
			}, 900);
			Assert.Equal("Continue Rescue|Restart Level|Volume 100%|Biggest Pixels|Smooth Pixels ON|Exit To Main Menu", items);
			Assert.True(frozen);
			Assert.Equal(0, pointerPixels);
		}

		[Fact]
		public void EditorPaintsACollisionTileAndWritesTheRows()
		{
			string row = plan_collisions.Level_01[0], dir = Environment.CurrentDirectory;
			string outDir = Path.Combine(Path.GetTempPath(), "ixvilix-editor-" + Guid.NewGuid());
			string written = Path.Combine(outDir, @"C:\Users\Belrenex Games\Documents\Visual Studio 2008\Projects\ValteVan\BelrenexBounce\Plans\Exports\plan_collisions.cs");
			Directory.CreateDirectory(outDir);
			int phase = 0, paused = -1;
			Action<string> mouse = a => Process.Start("xdotool", a).WaitForExit();
			try
			{
				Harness.Run((app, f) =>
				{
					if (!ToStage1(app, f) || Harness.States(app).StageCurtains.IsVisible)
						return false;
					int progress = Stage(app).Rivers[0].CameraProgress;
					if (phase == 0)
					{
						// Stages start paused in the editor. The pointer goes to river 0's upper
						// lane (rows 5-6 at 32 px) at x 500 (column 15 with the camera at 0).
						paused = progress;
						Mouse.SetPosition(500, 170);
						mouse("mousedown 1");
						phase = 1;
					}
					else if (phase == 1 && plan_collisions.Level_01[0] != row)
					{
						mouse("mouseup 1");
						Environment.CurrentDirectory = outDir;
						phase = 2;
					}
					else if (phase == 2 && !File.Exists(written) && f % 20 == 0)
						Pad.Key(0x40000045, 10); // F12, again if its key event was lost
					else if (phase == 2 && File.Exists(written))
					{
						Environment.CurrentDirectory = dir;
						paused -= progress;
						phase = 3;
					}
					else if (phase == 3 && progress == 0 && f % 30 == 0)
						Pad.Key('p', 10); // again if its key event was lost
					return phase == 3 && progress > 0;
				}, 600, "-editor");
				Assert.Equal(0, paused);
				string expected = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../src/Plans/Exports/plan_collisions.cs"));
				string paintedRow = row.Substring(0, 15) + "#" + row.Substring(16);
				Assert.Equal(paintedRow, plan_collisions.Level_01[0]);
				expected = expected.Replace(row, paintedRow);
				expected = expected.Substring(0, expected.LastIndexOf("\t};") + 3);
				Assert.StartsWith(expected, File.ReadAllText(written));
			}
			finally
			{
				mouse("mouseup 1");
				Environment.CurrentDirectory = dir;
				plan_collisions.Level_01[0] = row;
				Directory.Delete(outDir, true);
			}
		}

		[Fact]
		public void MusicFollowsTheStateAndCuesPlay()
		{
			Cue title = null, stage = null;
			int stageIdx = -1;
			bool sfx = false;
			MyApp game = Harness.Run((app, f) =>
			{
				Cue[] cues = Harness.Get<Cue[]>(app.Audio, "cues");
				if (Harness.Page(app) == "press_start" && Harness.Get<int>(app.Audio, "musicIdx") == 0)
					title = cues[0];
				if (!ToStage1(app, f))
					return false;
				// The frame the stage starts: PlayingGame.Init has played its track and its sound.
				stageIdx = Harness.Get<int>(app.Audio, "musicIdx");
				stage = cues[stageIdx];
				sfx = Harness.Get<List<Cue>>(app.Audio.audioEngine, "ActiveCues").Any(c => c.Name == "game_kit_start" && c.IsPlaying);
				return true;
			}, 600);
			Assert.Equal("title", title.Name);
			Assert.True(title.IsStopped);
			Assert.Equal(Stage(game).MusicIdx, stageIdx);
			Assert.Equal("level_1", stage.Name);
			Assert.True(stage.IsPlaying);
			Assert.True(sfx);
		}

		[Fact]
		public void EveryStageEndsWhereOsdReadsItsLengthFromRiverZero()
		{
			var ends = new List<int>();
			var lengths = new List<int>();
			Harness.Run((app, f) =>
			{
				PlayingGame pg = Harness.States(app).PlayingGame;
				Osd osd = Harness.Get<Osd>(pg, "osd");
				foreach (Level level in pg.Levels.Take(12))
				{
					osd.Init(level);
					ends.Add(level.Plans.RiverPlans[0].GetDistanceToLevelEnd());
					lengths.Add(Harness.Get<int>(osd, "progressMax"));
				}
				// Rivers 1 and 2 ending elsewhere leave stage 1's length at river 0's.
				Level stage1 = pg.Levels[0];
				LevelPlan plan = stage1.Plans, other = new LevelPlan(3, plan.Tileset) { HorizonName = plan.HorizonName };
				other.RiverPlans[0] = plan.RiverPlans[0];
				other.RiverPlans[1].SetColl(new[] { "       *", "        " }, 0, 9);
				other.RiverPlans[2] = other.RiverPlans[1];
				stage1.Plans = other;
				osd.Init(stage1);
				stage1.Plans = plan;
				lengths.Add(Harness.Get<int>(osd, "progressMax"));
				return true;
			}, 1);
			Assert.All(ends, end => Assert.True(end > 5));
			Assert.Equal(ends.Append(ends[0]).Select(end => (end - 5) * 16), lengths);
		}

		[Fact]
		public void CheckpointIsIgnoredWhileAKittenHasCrashed()
		{
			int[] ignored = null, taken = null;
			Harness.Run((app, f) =>
			{
				PlayingGame pg = Harness.States(app).PlayingGame;
				Level level = pg.Levels[0];
				pg.SetLevelToPlay(level);
				level.Init(1);
				level.Rivers.ForEach(r => r.Kitten.CameraProgress = 160);
				level.Rivers[2].Kitten.State = Kitten.States.Collided;
				pg.CheckpointPassed(false);
				ignored = level.Rivers.Select(r => Harness.Get<int>(r.Kitten, "CheckpointProgress")).ToArray();
				level.Rivers[2].Kitten.State = Kitten.States.Playing;
				pg.CheckpointPassed(false);
				taken = level.Rivers.Select(r => Harness.Get<int>(r.Kitten, "CheckpointProgress")).ToArray();
				return true;
			}, 1);
			Assert.Equal(new[] { 0, 0, 0 }, ignored);
			Assert.Equal(new[] { 160, 160, 160 }, taken);
		}
	}
}
