/*
 * Animates a stage-curtain transition in two phases tracked by substate. In phase 0 the top rail
 * slides down over timeForToprail updates. In phase 1 the two side curtains slide in from the
 * screen edges over timeForCurtains updates. Close moves progress forward through phase 0 and then
 * phase 1, and Open moves it back through phase 1 and then phase 0. Progress counts Update calls,
 * not elapsed time. The object starts fully closed, so the first Open reveals the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Utils;
using Mesh = IxviLix.Gfx.Mesh;

namespace IxviLix.Gamestates
{
	public class StageCurtains
	{
		private Assets assets;
		private BelrenexGame.Data.Audio audio;

		private enum States { Open, Closing, Closed, Opening }
		private States state;
		/// <summary>
		/// 0 is the top-rail phase and 1 is the side-curtain phase. This value persists across Open
		/// and Close, so each direction continues from wherever the last one stopped.
		/// </summary>
		private int substate;

		private Mesh.PosTexCol2d polys;
		private Texture2D texTopRail;
		private Texture2D texCurtains;

		private int progress;

		private int[] curtainLag;
		private int curtainLagMax;

		private int timeForToprail;
		private int timeForCurtains;

		public bool IsVisible { get { return state != States.Open; } }
		public bool IsClosed { get { return state == States.Closed; } }

		public StageCurtains(Gfx.Data gfx, Assets assets, BelrenexGame.Data.Audio audio)
		{
			this.assets = assets;
			this.audio = audio;

			this.timeForToprail = 8;
			this.timeForCurtains = 16;

			state = States.Closed;
			// Starts in the final state of a completed Close: phase 1 with progress at the curtain
			// maximum.
			substate = 1;
			progress = timeForCurtains;

			this.texTopRail = assets.Tex("effects/curtains_00_top");
			this.texCurtains = assets.Tex("effects/curtains_00_side");

			polys = new Mesh.PosTexCol2d(gfx, 2, 10000);
			
			curtainLagMax = 10;
			curtainLag = new int[curtainLagMax];
			for (int i = 0; i < curtainLagMax; i++)
			{
				curtainLag[i] = progress;
			}
		}
		
		public void Open()
		{
			audio.PlaySfx("splash_curtain_open");
			state = States.Opening;
		}

		public void Close()
		{
			audio.PlaySfx("splash_curtain_close");
			state = States.Closing;
		}

		public void Update(Update update)
		{
			for (int i = 1; i < curtainLagMax - 1; i++)
			{
				curtainLag[i + 1] = curtainLag[i];
			}

			if (state == States.Closing)
			{
				progress++;
				if (substate == 0)
				{
					// Once the rail is down, progress restarts at 0 and counts toward the
					// curtains' duration.
					if (progress >= timeForToprail)
					{
						progress = 0;
						substate++;
					}
				}
				else if (substate == 1)
				{
					if (progress >= timeForCurtains)
					{
						progress = timeForCurtains;
						state = States.Closed;
					}
					// Records the newest curtain progress at the head of the lag history.
					curtainLag[0] = progress;
				}
			}
			else if (state == States.Opening)
			{
				progress--;
				if (substate == 1)
				{
					curtainLag[0] = progress;
					if (progress <= 0)
					{
						// When the curtains are fully apart, progress jumps to the rail's
						// duration, so the rail rises back up over 8 updates.
						progress = timeForToprail;
						substate--;
					}
				}
				else if (substate == 0)
				{
					if (progress <= 0)
					{
						progress = 0;
						state = States.Open;
					}
				}
			}
		}

		public void RenderPolys(Gfx.Data gfx)
		{
			if (state == States.Open)
			{
				return;
			}

			gfx.CurrentSprites.Blend = BlendState.NonPremultiplied;

			// The rail travels from just above the screen (minus its height) to y 0. The left
			// curtain travels from fully off the left edge to x 0, with its bottom on the screen's
			// 270-pixel bottom edge.
			Point topRailStart = new Point(0, -texTopRail.Height);
			Point topRailEnd = new Point(0, 0);

			Point curtainsStart = new Point(-texCurtains.Width, 270 - texCurtains.Height);
			Point curtainsEnd = new Point(0, curtainsStart.Y);

			if (substate == 0)
			{
				Vector2 pos = Lerp.CalcV2(topRailStart, topRailEnd, progress, timeForToprail);
				gfx.CurrentSprites.Batch.Draw(texTopRail, pos, Color.White);
			}
			else if (substate == 1)
			{
				Vector2 pos = Lerp.CalcV2(curtainsStart, curtainsEnd, progress, timeForCurtains);
				gfx.CurrentSprites.Batch.Draw(texCurtains, pos, Color.White);

				// Mirrors the left curtain for the right one. At left x equal to minus the width,
				// this gives 480, just off the right edge. At left x of 0 it gives 480 minus the
				// width, flush with the right edge.
				pos.X = 480 - texCurtains.Width - pos.X;
				gfx.CurrentSprites.Batch.Draw(texCurtains, pos, null, Color.White, 0f, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0f);
				
				// During the curtain phase the rail stays at its lowered position and is drawn
				// last, over both curtains.
				gfx.CurrentSprites.Batch.Draw(texTopRail, Vector2.Zero, Color.White);
			}
		}

		private void DrawCurtainSegment(int step, int stepCount, int progress, bool isLeft)
		{
		}

		/// <summary>
		/// Shifts progress by offset, clamps it to 0..maxProgress, then places a curtain between
		/// fully off-screen left and x 0 at height y.
		/// </summary>
		private Point LaggedCurtain(int progress, int maxProgress, int offset, int y)
		{
			progress += offset;
			progress = (int)MathHelper.Clamp(progress, 0, maxProgress);
			return Lerp.CalcP(-texCurtains.Width, y, 0, y, progress, maxProgress);
		}
	}
}
