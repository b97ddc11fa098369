/*
 * The on-screen display for one level. It tracks lives and progress, and draws the horizon
 * backdrop plus bobbing heart and globe icons with lives, percentage and level name. The
 * constructor loads the fixed font and icons. Init must run for each level before Update or any
 * render, as it loads the horizon and sets progressMax. Update clamps raw progress and keeps the
 * farthest value reached. GetRecentScore turns that into a percentage and a medal for the
 * high-score table. The icons bob faster as lives drop.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using IxviLix.Gfx;
using IxviLix.Data;
using IxviLix.Gameplay;

namespace IxviLix.Gameplay {
	public class Osd {
		
		Assets assets;
		SpriteFont fontOsd;

		Texture2D horizonTex;
		Texture2D clockTex;
		Texture2D heartTex;
		Texture2D globeTex;

		Level level;

		/// <summary>
		/// Init resets this to 9. A negative value is printed as 0 by RenderMain and earns no medal
		/// in GetRecentScore.
		/// </summary>
		public int LivesLeft { get { return livesLeft; } set { livesLeft = value; } }
		private int livesLeft;
		private int progress;
		private int progressMax;
		private int progressFarthest;
		private float bobValue;

		public Osd(Gfx.Data data, Assets assets) {
			
			this.assets = assets;
			fontOsd = assets.Font("debug");
			
			clockTex = assets.Tex("menus/clock_default_00");
			heartTex = assets.Tex("menus/heart_default_00");
			globeTex = assets.Tex("menus/globe_default_00");
		}

		public void Init(Level level) {
			this.level = level;

			horizonTex = assets.Tex(level.Plans.HorizonName);

			livesLeft = 9;
			progress = 0;
			// The distance must exceed 5 so progressMax is positive, because RenderMain and
			// GetRecentScore divide by it. For example, a distance of 105 gives (105-5)*16 = 1600.
			progressMax = (level.Plans.RiverPlans[(int)IxviLix.Lumpies.LevelData.RiverIds.Top].GetDistanceToLevelEnd() - 5) * 16;
			progressFarthest = 0;
			bobValue = 0;
		}

		/// <summary>
		/// With progressMax 1600: raw 80 becomes 0, raw 900 becomes 820, and raw 2000 becomes 1920,
		/// then clamps to 1600. progressFarthest never decreases.
		/// </summary>
		public void Update(IxviLix.Data.Update update, int progress) {
			UpdateAnimation();

			progress -= 80;			// to prevent you from "winning" at the first screen
			// Clamped to 0..progressMax, so the percentage runs from 0 to 100.
			progress = (progress>0) ? progress : 0;
			progress = (progress<progressMax) ? progress : progressMax;
			if (progress > progressFarthest) { progressFarthest = progress; }

			this.progress = progress;

		}
		public void RenderBackground(Gfx.Data gfx) {
			gfx.CurrentSprites.Batch.Draw(horizonTex, Vector2.Zero, Color.White);
		}

		private void UpdateAnimation() {
			// At 9 lives the speed is 1, so bobValue grows 0.09 per Update call. At 0 lives it
			// grows 0.45, and more than 9 lives still clamps to 1.
			float animationSpeed = 10 - livesLeft; 
			if (animationSpeed < 1) { animationSpeed = 1; }

			bobValue += 0.05f + (0.04f*animationSpeed);
		}

		public void RenderMain(Gfx.Data gfx) {
			// x shifts every element left by 80. Each element has its own phase offset on the
			// shared cosine, so they bob out of step, up to 4 pixels up or down.
			int x = -80;
			int y = 32;
			float phaseOffset = 0f;
			float phaseOffset2 = -2f;
			float phaseOffset3 = -0.7f;
			float phaseOffset4 = -2.7f;
			float phaseOffset5 = -1f;
			float fullOffset = 4f;

			gfx.CurrentSprites.Batch.Draw(heartTex,new Vector2(130+x, y+(int)(Math.Cos(bobValue + phaseOffset) * fullOffset)), Color.White);
			gfx.CurrentSprites.Batch.Draw(globeTex, new Vector2(186+x, y+(int)(Math.Cos(bobValue + phaseOffset2) * fullOffset)), Color.White);

			Color textCol = Color.White;
			int subY = -3;
			int printedLivesLeft = (livesLeft>0) ? livesLeft : 0;

			gfx.CurrentSprites.Batch.DrawString(fontOsd,printedLivesLeft.ToString(), new Vector2(156+x, y+subY+(int)(Math.Cos(bobValue + phaseOffset3) * fullOffset)), textCol);				// lives left 
			// This is integer division. Progress 820 of 1600 gives 82000/1600 = 51, shown as
			// "51%".
			string progressInPercent = string.Format("{0:0}%", progress * 100 / progressMax); // sets progress to %
			gfx.CurrentSprites.Batch.DrawString(fontOsd, progressInPercent, new Vector2(213+x, y+subY+(int)(Math.Cos(bobValue + phaseOffset4) * fullOffset)), textCol);				// progress 

			// The name is right-aligned to x = 430 by subtracting its measured width.
			Vector2 strSize = fontOsd.MeasureString(level.Plans.DisplayName);
			gfx.CurrentSprites.Batch.DrawString(fontOsd,level.Plans.DisplayName, new Vector2(430f-strSize.X, y+subY+(int)(Math.Cos(bobValue + phaseOffset5) * fullOffset)), textCol);			// level name
		}

		public SingleHighScoreEntry GetRecentScore(bool isGlared, bool isWiggled, bool isSpedUp, bool isChameleon) {
			SingleHighScoreEntry newEntry = new SingleHighScoreEntry();
			newEntry.isUsed = true;
			newEntry.LivesLeft = livesLeft;
			// This stores a percentage, not raw progress. A farthest value of 1600 of 1600 gives
			// 100.
			newEntry.ProgressFarthest = (progressFarthest * 100) / progressMax;

			newEntry.Medal = SingleHighScoreEntry.Medals.None;
			// 9 lives gives Gold, 5 to 8 (or more than 9) gives Silver, 0 to 4 gives Bronze, and
			// negative gives None.
			if (livesLeft == 9) { newEntry.Medal = SingleHighScoreEntry.Medals.Gold;
			}else if (LivesLeft > 4) {newEntry.Medal = SingleHighScoreEntry.Medals.Silver;
			}else if (livesLeft >= 0) {newEntry.Medal = SingleHighScoreEntry.Medals.Bronze;
			}
			newEntry.IsGlared = isGlared;
			newEntry.IsWiggled = isWiggled;
			newEntry.IsSpedUp = isSpedUp;
			newEntry.IsChameleoned = isChameleon;
			
			return newEntry;
		}
	}
}
