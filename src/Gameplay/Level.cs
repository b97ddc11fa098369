/*
 * Groups a level's rivers and drives them in step. Init resets each river with a speed modifier,
 * Update advances each one, and Render draws each with the tileset from Plans. Plans is not set by
 * the constructor, so it must be assigned before rendering. The debug helpers map a mouse point to
 * a river row and tile using a zoom of 2 and 16-pixel tiles.
 */
using System.Collections.Generic;
using IxviLix.Data;
using IxviLix.Gamestates;
using IxviLix.Gfx;
using IxviLix.Plans;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gameplay
{
	public class Level
	{
		public List<River> Rivers = new List<River>();
		public int Idx;
		public int MusicIdx;

		public string Debug_SaveStructName;

		public LevelPlan Plans;
		public HighScores HighScores;

		Texture2D bridgeTex;
		int bridgeX;


		/// <summary>
		/// Write-only; it pushes one visibility flag to every river's kitten.
		/// </summary>
		public bool KittensVisible
		{
			set
			{
				foreach (River r in Rivers)
					r.Kitten.IsVisible = value;
			}
		}

		/// <summary>
		/// Counts rivers whose kitten is Completed. With no rivers, 0 equals 0, so the level reads
		/// as complete.
		/// </summary>
		public bool IsComplete
		{
			get
			{
				int rivers = 0;

				foreach (River r in Rivers)
					if (r.KittenState == Kitten.States.Completed)
						rivers++;

				return (rivers == Rivers.Count);
			}
		}


		public Level(Gfx.Data gfx, Gfx.Assets assets, int idx, HighScores highScores, string saveStructName, int musicIdx)
		{
			Idx = idx;
			MusicIdx = musicIdx;
			HighScores = highScores;

			Debug_SaveStructName = saveStructName;


			bridgeTex = assets.Tex("start/bridge_00");
		}


		public void Init(int speedMod)
		{
			foreach (River r in Rivers)
				r.Reset(speedMod);


			bridgeX = 0;
		}


		/// <summary>
		/// Only the first river in the list drives the bridge position.
		/// </summary>
		public void Update(Data.Update update, PlayingGame playingGame)
		{
			bool first = true;

			// move rivers up according to their relative camera movement speed.
			foreach (River r in Rivers)
			{
				r.Update(update, playingGame);

				if (first)
				{
					first = false;

					// look at the x pos of the bridge. (plan.MovCam from CamMovementType.River)
					//	too much too keep track off, so i just guesstimate the value - move the bridge at twice the speed
					bridgeX = r.Kitten.CameraProgress * -2;
				}
			}
		}


		/// <summary>
		/// A river covers its KittenY row and the row below it, and the first matching river wins.
		/// For m = (100, 70) and progress 40, my = 70/32 = 2. If KittenY is 2, X = (40+50)/16 = 5
		/// and Y = 0.
		/// </summary>
		bool FindAt(Point m, out River outriver, ref Point outxy)
		{
			int ZOOM = 2;

			int my = m.Y / (16 * ZOOM);

			foreach (River r in Rivers)
			{
				RiverPlan p = r.RiverData;
				if (my >= p.KittenY && my <= p.KittenY + 1)
				{
					outriver = r;
					outxy.X = (r.CameraProgress + (m.X / ZOOM)) / 16;
					outxy.Y = my - p.KittenY;
					return true;
				}
			}


			outriver = null;
			return false;
		}

		public Vector2 Debug_getTilePosAtMouse(Point m)
		{
			int ZOOM = 2;

			Vector2 xy = Vector2.Zero;
			int my = m.Y / (16 * ZOOM);

			foreach (River r in Rivers)
			{
				RiverPlan p = r.RiverData;
				if (my >= p.KittenY && my <= p.KittenY + 1)
				{
					// Shifts the grid by the scroll remainder before snapping. For progress 40 and
					// m.X 100, xx is 8, and X = (108/32)*16 - 8 = 40.
					int xx = r.CameraProgress % 16;
					xy.X = ((m.X + xx) / (16 * ZOOM) * 16) - xx;	// Neat bit of maths.
					xy.Y = my * 16;

					return xy;
				}
			}


			// With no matching river, this falls back to (0, 0).
			return xy;
		}

		public int Debug_getTileAtMouse(Point m)
		{
			River r;
			Point xy = Point.Zero;
			// A row outside every river reads as the empty tile.
			if (!FindAt(m, out r, ref xy)) return 0;


			return r.RiverData.GetColl(xy.X, xy.Y);
		}

		public void Debug_setTileAtMouse(Point m, int tile)
		{
			River r;
			Point xy = Point.Zero;
			// Clicks outside every river are ignored.
			if (!FindAt(m, out r, ref xy)) return;


			r.RiverData.Debug_SetColl(xy.X, xy.Y, tile);
		}


		public void Render(Gfx.Data gfx)
		{
			foreach (River r in Rivers)
				r.Render(gfx, Plans.Tileset);
		}

		public void RenderForTitle(Gfx.Data gfx, int titleProgress)
		{
			foreach (River r in Rivers)
				r.RenderForTitle(gfx, Plans.Tileset, titleProgress);
		}
	}
}
