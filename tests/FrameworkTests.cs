using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FrameworkExample;
using IxviLix.BelrenexGame.Mngr;
using Xunit;

namespace IxviLix.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Counts updates and reads the back buffer in the draws from a given update on, then exits
		/// (or reads whenever Armed is set). DrawOrder picks whether it reads before or after the bloom.
		/// </summary>
		class Grab : DrawableGameComponent
		{
			public int Frames, ExitAfter;
			public bool Armed;
			public Color[] Pixels;
			public Action Drawn;

			public Grab(Game game, int drawOrder, int exitAfter = 0) : base(game)
			{
				DrawOrder = drawOrder;
				ExitAfter = exitAfter;
			}

			public override void Update(GameTime gameTime) { Frames++; }

			public override void Draw(GameTime gameTime)
			{
				if (!Armed && (ExitAfter == 0 || Frames < ExitAfter))
					return;
				Armed = false;
				Pixels = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
				GraphicsDevice.GetBackBufferData(Pixels);
				Drawn?.Invoke();
				// Reads again while the window's far corner is still unpainted: it may not have its size yet.
				if (ExitAfter > 0 && (Pixels[Pixels.Length - 1] == Color.CornflowerBlue || Frames > ExitAfter + 300))
					Game.Exit();
			}
		}

		[Fact]
		public void ExampleGameSwitchesToItsStateAndItsFrameReachesTheWindowScaled()
		{
			Environment.SetEnvironmentVariable("IXVILIX_SAVE_DIR", Path.Combine(Path.GetTempPath(), "ixvilix-test-" + Guid.NewGuid()));
			var example = new ExampleGame();
			var host = new GameMngr_Single(example, 2);
			// Drawn before the host's bloom, so the picture is the scaled frame itself.
			var grab = new Grab(host, -1, 20);
			int shown = -1;
			grab.Drawn = () => shown = example.Hello.Updated;
			host.Components.Add(grab);
			host.Run();
			host.Dispose();
			Assert.Equal(1, example.Hello.Begun);
			Assert.Equal(grab.Frames, example.Hello.Updated);
			Assert.Equal(960 * 540, grab.Pixels.Length);
			// The 480x270 frame at scale 2: the clear colour reaches every corner, and the 64x64 yellow
			// square drawn at (8 + updates, 40) covers exactly 128x128 window pixels from twice that.
			Func<int, int, Color> at = (x, y) => grab.Pixels[y * 960 + x];
			int sx = 2 * (8 + shown % 400);
			Assert.All(new[] { at(0, 0), at(959, 0), at(0, 539), at(959, 539), at(sx - 1, 144), at(sx + 128, 144), at(sx + 64, 79), at(sx + 64, 208) },
				c => Assert.Equal(Color.CornflowerBlue, c));
			Assert.All(new[] { at(sx, 80), at(sx + 127, 80), at(sx, 207), at(sx + 127, 207), at(sx + 64, 144) }, c => Assert.Equal(Color.Yellow, c));
		}

		[Fact]
		public void BrightEyesBloomsTheFrameAroundItsBrightPixels()
		{
			// The same frame read just before and just after the bloom component draws: with Bright Eyes
			// off the two are equal, with it on the second is brighter around the bright pixels.
			Grab before = null, after = null;
			bool offSame = false;
			Color[] plain = null, bloomed = null;
			int phase = 0, armedAt = 0;
			Harness.Run((app, f) =>
			{
				if (f == 0)
				{
					app.Components.Add(before = new Grab(app, -1));
					app.Components.Add(after = new Grab(app, 1));
				}
				// The splash page (logo and slogan on black) from frame 60.
				if (phase == 0 && f == 60 || phase == 2 && f == armedAt + 2)
				{
					before.Armed = after.Armed = true;
					phase++;
				}
				else if (phase == 1 && after.Pixels != null)
				{
					offSame = before.Pixels.SequenceEqual(after.Pixels);
					Harness.Get<Data.Options>(app, "options").Bools["cheat1"] = true;
					after.Pixels = null;
					armedAt = f;
					phase++;
				}
				else if (phase == 3 && after.Pixels != null)
				{
					plain = before.Pixels;
					bloomed = after.Pixels;
					return true;
				}
				return false;
			}, 200);
			Assert.True(offSame, "with Bright Eyes off the bloom changes nothing");
			Func<Color, int> sum = c => c.R + c.G + c.B;
			Func<Func<int, bool>, Rectangle> box = which =>
			{
				var all = Enumerable.Range(0, plain.Length).Where(which).ToArray();
				return new Rectangle(all.Min(i => i % 960), all.Min(i => i / 960), all.Max(i => i % 960) + 1 - all.Min(i => i % 960), all.Max(i => i / 960) + 1 - all.Min(i => i / 960));
			};
			Assert.DoesNotContain(Enumerable.Range(0, plain.Length), i => sum(bloomed[i]) < sum(plain[i]) - 3);
			// Black pixels 3 to the left of a bright block (the logo, not the slogan's thin letters) light
			// up, and only pixels near the bright ones change.
			var beside = Enumerable.Range(3, plain.Length - 40).Where(i => sum(plain[i - 3]) < 10 && Enumerable.Range(i, 32).All(j => sum(plain[j]) > 300))
				.Select(i => i - 3).ToArray();
			Assert.NotEmpty(beside);
			Assert.All(beside, i => Assert.True(sum(bloomed[i]) >= sum(plain[i]) + 20));
			Rectangle bright = box(i => sum(plain[i]) > 300), lit = box(i => sum(bloomed[i]) > sum(plain[i]) + 3);
			bright.Inflate(64, 64);
			Assert.True(bright.Contains(lit), lit + " is not around " + bright);
		}
	}
}
