/*
 * Rules under the game are checked here: high-score ranking, medals, plan collision characters,
 * lane changes, menu links, text wrapping, input edges, screen stretching and the maths helpers.
 * Pure helpers are asserted directly. Tests that need graphics, assets or the app's input run
 * their steps inside Harness.Run's per-frame callback, keep what they need in captured locals and
 * assert on those once it returns. Some of these tests press keys and pads through Pad at set
 * frames and read the result a few frames later, so the frame numbers in them fix the order of
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame.Helper;
using IxviLix.Gameplay;
using IxviLix.Menu;
using IxviLix.Utils;
using Xunit;
using FwPad = IxviLix.BelrenexGame.Data.Inputs.Pad;
using In = IxviLix.Data.UserInput.Inputs;

namespace IxviLix.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Progress defaults to 50 and silliness is off, so each entry differs from the others only
		/// where a test sets it.
		/// </summary>
		static SingleHighScoreEntry Entry(int lives, int progress = 50, bool spedUp = false)
		{
			return new SingleHighScoreEntry { isUsed = true, LivesLeft = lives, ProgressFarthest = progress, IsSpedUp = spedUp };
		}

		[Fact]
		public void HighScoresRankByLivesProgressAndSillinessAndShiftDown()
		{
			var hs = new HighScores();
			SingleHighScoreEntry a = Entry(5), b = Entry(2), c = Entry(9), d = Entry(5, 50, true), g = Entry(5, 60);
			// The return value is the rank the entry took, or -1 when it stays out; the table
			// holds three entries here.
			Assert.Equal(0, hs.AttemptAddRecord(a));
			Assert.Equal(1, hs.AttemptAddRecord(b));
			// c with 9 lives goes in at the top and pushes a and b down one place each.
			Assert.Equal(0, hs.AttemptAddRecord(c));
			Assert.Equal(new[] { c, a, b }, hs.Entries);
			Assert.Equal(-1, hs.AttemptAddRecord(Entry(1)));
			// A tie with the lowest entry (2 lives, 50) does not get in; an equal score never
			// beats one already there.
			Assert.Equal(-1, hs.AttemptAddRecord(Entry(2)));
			// d ties a on lives and progress but is sped up, so it ranks above a and b falls off
			// the end.
			Assert.Equal(1, hs.AttemptAddRecord(d));
			Assert.Equal(new[] { c, d, a }, hs.Entries);
			// Lower progress at equal lives loses to a even though lives match.
			Assert.Equal(-1, hs.AttemptAddRecord(Entry(5, 40)));
			// Progress 60 outranks d's speed-up, so g goes above d at rank 1.
			Assert.Equal(1, hs.AttemptAddRecord(g));
			// An exact copy of g lands just below it, still ahead of d on progress.
			Assert.Equal(2, hs.AttemptAddRecord(Entry(5, 60)));
			Assert.Equal(new[] { c, g }, hs.Entries.Take(2));
		}

		[Fact]
		public void MedalsComeFromLivesLeftAndProgressIsAPercent()
		{
			SingleHighScoreEntry.Medals[] medals = null;
			SingleHighScoreEntry e = null;
			Harness.Run((app, f) =>
			{
				var osd = new Osd(Harness.Get<Gfx.Data>(app, "gfx"), Harness.Get<Gfx.Assets>(app, "assets"));
				osd.Init(Harness.States(app).PlayingGame.Levels[0]);
				// The peak update (half of progressMax plus 80) reads as 50 percent. The later
				// update to 0 does not lower the farthest progress kept.
				osd.Update(null, Harness.Get<int>(osd, "progressMax") / 2 + 80);
				osd.Update(null, 0);
				// Traced: 9 lives gives Gold, 8 and 5 give Silver, 4 and 0 give Bronze, and -1
				// gives no medal.
				medals = new[] { 9, 8, 5, 4, 0, -1 }.Select(l => { osd.LivesLeft = l; return osd.GetRecentScore(false, false, false, false).Medal; }).ToArray();
				// The two true flags come back as glare and speed-up, the two false ones as wiggle
				// and chameleon.
				e = osd.GetRecentScore(true, false, true, false);
				return true;
			}, 5);
			Assert.Equal(new[] { SingleHighScoreEntry.Medals.Gold, SingleHighScoreEntry.Medals.Silver, SingleHighScoreEntry.Medals.Silver,
				SingleHighScoreEntry.Medals.Bronze, SingleHighScoreEntry.Medals.Bronze, SingleHighScoreEntry.Medals.None }, medals);
			Assert.True(e.isUsed && e.IsGlared && e.IsSpedUp && !e.IsWiggled && !e.IsChameleoned);
			Assert.Equal(50, e.ProgressFarthest);
		}

		[Fact]
		public void CollisionCodesReadAndWriteThePlanCharacters()
		{
			string[] rows = { "        ", "        ", "#'()+2* ", "   (    " };
			var plan = new Plans.RiverPlan(3);
			// Row 0 of the plan is rows[2], so rows[3] is row 1. Each character maps to a code:
			// '#' 1, an apostrophe 5, '(' 6, ')' 7, '+' 9, '2' 16, '*' 8 and a space 0.
			plan.SetColl(rows, 2, 9);
			Assert.Equal(new[] { 1, 5, 6, 7, 9, 16, 8, 0 }, Enumerable.Range(0, 8).Select(x => plan.GetColl(x, 0)));
			Assert.Equal(6, plan.GetColl(3, 1));
			// The '*' at column 6 is the stage's end, so the distance is 6.
			Assert.Equal(6, plan.GetDistanceToLevelEnd());
			plan.Debug_SetColl(7, 1, 6);
			plan.Debug_SetColl(3, 1, 0);
			// Debug_SetColl writes straight into the caller's rows array, moving '(' from column 3
			// to column 7.
			Assert.Equal("       (", rows[3]);
			Assert.Equal(0, plan.GetColl(3, 1));
			// The editor's pick then paint of an empty tile leaves it empty.
			plan.Debug_SetColl(4, 1, plan.GetColl(3, 1));
			Assert.Equal("       (", rows[3]);
			plan.SetColl(rows, 0, 5);
			// Rows 0 and 1 are blank, so they hold no end character and the distance reads -1.
			Assert.Equal(-1, plan.GetDistanceToLevelEnd());
		}

		[Fact]
		public void KittenChangesLaneWhenTheOtherIsFreeOrAsSoonAsItFrees()
		{
			// The top lane is open; the bottom one is blocked in columns 5 to 9, under the kitten's start.
			River river = null;
			var input = new Data.InputMngr();
			var log = new List<(int cam, bool req, bool top)>();
			var stopped = new List<int>();
			Harness.Run((app, f) =>
			{
				if (f == 0)
				{
					var assets = Harness.Get<Gfx.Assets>(app, "assets");
					var plan = new Plans.LevelPlan(1, new Gfx.AnimatedTileset(assets, "tiles/set_00", 1));
					// The bottom lane's "(((((" blocks columns 5 to 9 of 40; the top lane is all
					// spaces.
					plan.RiverPlans[0].SetColl(new[] { new string(' ', 40), "     (((((" + new string(' ', 30) }, 0, 5);
					river = new River(Harness.Get<Gfx.Data>(app, "gfx"), assets, app.Audio, plan, 0);
					river.Reset(1);
					input.Main = input.Pads[0];
				}
				// The first Y asks for the bottom lane while it is still blocked. The second asks
				// for the top again.
				if (f == 10 || f == 120)
					Pad.Press(Pad.B.Y);
				input.Update();
				river.Update(new Data.Update { Input = input }, null);
				log.Add((river.CameraProgress, Harness.Get<bool>(river.Kitten, "requestAtTop"), Harness.Get<bool>(river.Kitten, "isAtTop")));
				// At the boats the kitten creeps on for 120 updates, then stays.
				if (f == 140)
					river.KittenPreCompleted();
				if (f == 140 || f == 300 || f == 400)
					stopped.Add(river.CameraProgress);
				return f == 400;
			}, 500);
			// After KittenPreCompleted the camera goes on 119 more before it stops, and it has not
			// moved again by the last frame.
			Assert.Equal(new[] { stopped[0] + 119, stopped[0] + 119 }, stopped.Skip(1));
			// asked is the first frame the request reads bottom, moved the first frame the kitten
			// is off the top.
			int asked = log.FindIndex(l => !l.req), moved = log.FindIndex(l => !l.top);
			Assert.InRange(log[asked].cam, 1, 40);
			// Column 9 is the last blocked one: the kitten moves on the frame its next step reaches column 10.
			Assert.Equal(80, log[moved].cam);
			// Between those frames the request stays at bottom while the kitten waits in the top
			// lane.
			Assert.All(log.Take(moved).Skip(asked), l => Assert.False(l.req || !l.top));
			int back = log.FindIndex(moved, l => l.req);
			// The top lane is open, so the kitten is back at the top on the very frame it asks.
			Assert.True(log[back].top);
		}

		[Fact]
		public void MenuLinksMoveTheSelectionAndLeadBackTheWayTheyCame()
		{
			var input = new Data.InputMngr();
			DialogBase dialog = null;
			var seen = new List<string>();
			// Down x3 wraps round a-b-c, up wraps back to c, right to x, left back to c (not x's default a),
			// right, down to y, down again stays (no loop), up to x.
			string moves = "DDDURLRDDU";
			Harness.Run((app, f) =>
			{
				if (f == 0)
				{
					var menus = new DialogMngr(Harness.Get<Gfx.Data>(app, "gfx"), Harness.Get<Gfx.Assets>(app, "assets"), app.Audio);
					dialog = new DialogBase(menus, "links", null);
					foreach (string n in new[] { "a", "b", "c", "x", "y" })
						dialog.AddControl(new Menu.Control.Base(null, n));
					dialog.LinkV(new[] { "a", "b", "c" });
					dialog.LinkH(new[] { "c", "x" });
					dialog.LinkH(new[] { "a", "x" });
					dialog.LinkV2(new[] { "x", "y" });
					dialog.SetSelected("a");
					dialog.Open(true);
					// Straight after SetSelected and Open the selection still reads null; it only
					// shows after the first Update.
					seen.Add(dialog.GetSelected());
					input.Main = input.Pads[0];
				}
				input.Update();
				// Each move gets eight frames: pressed on a multiple of 8 and read seven frames
				// later, once the move has taken effect.
				int k = f / 8 - 1;
				if (f % 8 == 0 && k >= 0 && k < moves.Length)
					Pad.Press(new Dictionary<char, Pad.B> { ['D'] = Pad.B.Down, ['U'] = Pad.B.Up, ['L'] = Pad.B.Left, ['R'] = Pad.B.Right }[moves[k]]);
				dialog.Update(new Data.Update { Input = input }, true);
				if (f % 8 == 7 && k >= 0)
					seen.Add(dialog.GetSelected());
				if (k == moves.Length)
				{
					dialog.Close(true);
					dialog.Open(true);
					dialog.Reset();
					dialog.Update(new Data.Update { Input = input }, false);
					// After a reset the selection is a again. x's first link is a, from the later
					// LinkH with a, yet moving left from x earlier went back to c.
					seen.Add(dialog.GetSelected() + dialog.Controls["x"].Links[0] + dialog.Controls["c"].Links[1]);
					return true;
				}
				return false;
			}, 200);
			Assert.Equal(new[] { null, "b", "c", "a", "c", "x", "c", "x", "y", "y", "x", "aax" }, seen);
		}

		[Fact]
		public void TextWindowWrapsWordsToItsWidthAndCentresLines()
		{
			var got = new List<Point[]>();
			Point[] want = null;
			Harness.Run((app, f) =>
			{
				var assets = Harness.Get<Gfx.Assets>(app, "assets");
				SpriteFont font = assets.Font("debug");
				Func<string, int> w = s => (int)font.MeasureString(s).X;
				// The width fits "aa bbb" with 2 px to spare, so the trailing space and "cc" go to
				// the next line.
				int sp = w(" "), line = font.LineSpacing - 5, width = w("aa") + sp + w("bbb") + 2;
				var window = new TextWindow(assets);
				// The colour tag takes no room; the space after "bbb" does not fit, so "cc" starts the second line.
				foreach (var j in new[] { TextWindow.Justification.Left, TextWindow.Justification.Centre })
				{
					window.Set("aa {c:red}bbb cc\nd", font, new Rectangle(10, 20, width, 100), j);
					got.Add(Harness.Get<TextWindowChunk[]>(window, "chunks").Take(Harness.Get<int>(window, "chunkCount"))
						.Where(c => c.Type == TextWindowChunk.Types.String).Select(c => c.Bounds.Location).ToArray());
				}
				// A paragraph of more than a hundred words and spaces.
				window.Set(string.Join(" ", Enumerable.Repeat("word", 60)), font, new Rectangle(0, 0, 400, 1000));
				// 60 words and the 59 spaces between them make 119 chunks.
				Assert.Equal(119, Harness.Get<int>(window, "chunkCount"));
				want = new[] { new Point(10, 20), new Point(10 + w("aa") + sp, 20), new Point(10, 20 + line), new Point(10, 20 + 2 * line),
					new Point(11, 20), new Point(11 + w("aa") + sp, 20), new Point(10 + (width - w("cc")) / 2, 20 + line), new Point(10 + (width - w("d")) / 2, 20 + 2 * line) };
				return true;
			}, 5);
			Assert.Equal(want, got.SelectMany(p => p));
		}

		[Fact]
		public void InputSeesEdgesOnceAndRepeatsAfter40FramesEvery4()
		{
			var pad = new FwPad(PlayerIndex.One, true, true);
			var log = new List<(bool down, bool pressed, bool released, bool repeat, bool accept, bool kitten, bool fwDown, bool fwPressed, bool fwReleased)>();
			bool keyS = false, keyZ = false, keyKitten = false;
			Harness.Run((app, f) =>
			{
				Data.UserInput ui = Harness.Get<Data.InputMngr>(app, "input").Pads[0];
				pad.Update();
				// Held from update 6 to 55: let go here, after the framework pad has read, so both see it together.
				if (f == 5 || f == 55)
					Pad.Press(Pad.B.A, f == 5 ? 100 : 0);
				if (f == 80)
					Pad.Key('z', 20);
				if (f == 110)
					Pad.Key('s', 20);
				if (f < 80)
					log.Add((ui.IsDown(In.A), ui.IsPressed(In.A), ui.IsReleased(In.A), ui.IsPressedOrRepeated(In.A), ui.IsDown(In.MenuAccept),
						ui.IsDown(In.KittenBottom), pad.IsDown((int)FwPad.Inputs.A), pad.IsPressed((int)FwPad.Inputs.A), pad.IsReleased((int)FwPad.Inputs.A)));
				else if (f < 110)
				{
					keyZ |= ui.IsDown(In.A);
					keyKitten |= ui.IsDown(In.KittenBottom);
				}
				else
					keyS |= ui.IsDown(In.B) && pad.IsDown((int)FwPad.Inputs.A);
				return f == 140;
			}, 200);
			int first = log.FindIndex(l => l.down), last = log.FindLastIndex(l => l.down);
			// The press lasts at least 49 logged frames, and the release shows before the log
			// ends.
			Assert.True(last - first >= 48 && last < log.Count - 1);
			// A, MenuAccept and KittenBottom all read the same pad button, and the framework pad
			// agrees with them.
			Assert.All(log, l => Assert.True(l.down == l.accept && l.down == l.kitten && l.down == l.fwDown));
			Assert.Equal(new[] { first }, log.Select((l, i) => l.pressed ? i : -1).Where(i => i >= 0));
			Assert.Equal(new[] { last + 1 }, log.Select((l, i) => l.released ? i : -1).Where(i => i >= 0));
			// Counting from the first down frame as 1, the press itself counts as a repeat, then
			// repeats come at 40 and every 4 frames after that while the button is held.
			Assert.Equal(new[] { 1, 40, 44, 48, 52 }.Where(h => h <= last - first + 1), log.Select((l, i) => l.repeat ? i - first + 1 : -1).Where(h => h > 0));
			Assert.Equal(log.Select(l => l.pressed), log.Select(l => l.fwPressed));
			Assert.Equal(log.Select(l => l.released), log.Select(l => l.fwReleased));
			Assert.True(keyZ && !keyKitten && keyS, "keyboard: Z is A, S is B (framework pad: A), the kittens read the pad only");
		}

		[Fact]
		public void StretchModesLetterboxScaleByWholeStepsOrKeepNativeSize()
		{
			var drawn = new Dictionary<int, Rectangle>();
			Harness.Run((app, f) =>
			{
				GraphicsDevice dev = app.GraphicsDevice;
				const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
				// The screen-sized target draws into a 960x540 texture instead of the window, which may not
				// have its size yet; the 400x250 picture's axis ratios, 2.4 and 2.16, tell the three modes apart.
				var screen = new RenderTarget2D(dev, 960, 540);
				// Reflection swaps the main target's texture for screen, so FinaliseScene draws
				// into a texture that can be read back.
				typeof(Gfx.Target).GetField("render", field).SetValue(Harness.Get(app, "targetMain"), screen);
				var target = new Gfx.Target(Harness.Get<Gfx.Data>(app, "gfx"), 400, 250, true);
				typeof(Engine.BaseApp).GetField("target", field).SetValue(app, target);
				target.SetAsRenderTarget(true);
				dev.Clear(Color.White);
				target.SetAsRenderTarget(false);
				var px = new Color[960 * 540];
				foreach (int mode in new[] { 0, 1, 2 })
				{
					Harness.Get<Data.Options>(app, "options").Ints["stretch_image"] = mode;
					typeof(Engine.BaseApp).GetMethod("FinaliseScene", field).Invoke(app, null);
					screen.GetData(px);
					var lit = Enumerable.Range(0, px.Length).Where(i => px[i] == Color.White).ToArray();
					var r = new Rectangle(lit.Min(i => i % 960), lit.Min(i => i / 960), 0, 0);
					r.Width = lit.Max(i => i % 960) + 1 - r.X;
					r.Height = lit.Max(i => i / 960) + 1 - r.Y;
					// Only a solid block of white counts; any other lit shape is recorded as
					// Rectangle.Empty.
					drawn[mode] = lit.Length == r.Width * r.Height ? r : Rectangle.Empty;
				}
				return true;
			}, 5);
			// Letterboxed: scale 540/250 = 2.16 gives 864 x 540, centred at (960 - 864) / 2 = 48.
			Assert.Equal(new Rectangle(48, 0, 864, 540), drawn[0]);
			// Native size: 400 x 250 centred at (960 - 400) / 2 = 280 and (540 - 250) / 2 = 145.
			Assert.Equal(new Rectangle(280, 145, 400, 250), drawn[1]);
			// Whole steps: 2.16 rounds down to 2, giving 800 x 500 at 80, 20.
			Assert.Equal(new Rectangle(80, 20, 800, 500), drawn[2]);
		}

		[Fact]
		public void LerpInterpolatesAndRampsInWholeSteps()
		{
			// Step 1 of 3: 10 / 3 and 20 / 3 drop their fractions, giving 3 and 6.
			Assert.Equal(new Point(3, 6), Lerp.Calc(Point.Zero, new Point(10, 20), 1, 3));
			Assert.Equal(new Point(10, 20), Lerp.Calc(Point.Zero, new Point(10, 20), 3, 3));
			Assert.Equal(new Vector2(3, -8), Lerp.CalcV2(new Point(0, -8), new Point(10, -8), 1, 3));
			// Step 0 returns the start point unchanged.
			Assert.Equal(new Vector2(-10, 5), Lerp.Calc(-10, 5, 20, 9, 0, 4));
			Assert.Equal(new Point(5, 7), Lerp.CalcP(0, 6, 10, 8, 2, 4));
			// Five steps into a 10-step ramp gives half of 100.
			Assert.Equal(new[] { 0, 50, 100, 100, 50, 50 }, new[] { 0, 5, 10, 50, 95, 105 }.Select(v => Lerp.RampUpDown(v, 100, 10, 100)));
			Assert.Equal(new[] { 50, 100, 100 }, new[] { 5, 10, 20 }.Select(v => Lerp.RampUp(v, 100, 10)));
			Assert.Equal(new[] { 50, 0 }, new[] { 5, 20 }.Select(v => Lerp.RampDown(v, 100, 10)));
		}

		[Fact]
		public void HsvTurnsHueSaturationAndValueIntoOpaqueColours()
		{
			// Hue 90 gives a red of half of 255, 127 after the fraction drops. -60 wraps to 300
			// and 420 to 60.
			Assert.Equal(new[] { new Color(255, 0, 0), new Color(255, 255, 0), new Color(127, 255, 0), new Color(0, 255, 0), new Color(0, 255, 255),
				new Color(0, 0, 255), new Color(255, 0, 255), new Color(255, 0, 255), new Color(255, 255, 0) },
				new[] { 0f, 60, 90, 120, 180, 240, 300, -60, 420 }.Select(h => Hsv.ToRgb(h, 1, 1)));
			Assert.Equal(new Color(127, 127, 127), Hsv.ToRgb(200, 0, 0.5f));
			Assert.Equal(new Color(0, 0, 0), Hsv.ToRgb(200, 1, 0));
			// A value of 2 comes out as plain white rather than overflowing.
			Assert.Equal(new Color(255, 255, 255), Hsv.ToRgb(0, 0, 2));
		}

		[Fact]
		public void FixedIntKeepsEightFractionBitsAndFloors()
		{
			Assert.Equal(3, (int)new FixedInt(3, false));
			// The raw value 384 is 1.5 in units of 1/256, which floors to 1.
			Assert.Equal(1, (int)new FixedInt(384, true));
			Assert.Equal(3, (int)(new FixedInt(1.5f) + new FixedInt(1.5f)));
			Assert.Equal(2, (int)(new FixedInt(1.75f) + new FixedInt(0.5f)));
			// -0.5 floors down to -1 rather than toward zero.
			Assert.Equal(-1, (int)new FixedInt(-0.5f));
		}
	}
}
