/*
 * Text helpers: a gamer-tag lookup with a numbered player fallback, and centred text drawing
 * either by measuring one string or through a TextWindow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using IxviLix.BelrenexTrc;
using IxviLix.Gfx;

namespace IxviLix.Utils
{
	public class Txt
	{
		public static string Get(BelrenexGamers gamers, int playerIdx)
		{
			var g = gamers.Gamers[playerIdx];
			// An empty gamer slot yields a 1-based label, so index 0 gives "Player 1".
			string gamerTag = (g != null) ? g.Gamer.Gamertag : "Player " + (playerIdx + 1);

			char[] replacedChars = new char[gamerTag.Length];
			for (int i = 0; i < replacedChars.Length; i++)
			{
				// Characters outside codes 32–127 become '?', so the result has the same length as
				// the tag.
				replacedChars[i] = (gamerTag[i] >= 32 && gamerTag[i] <= 127) ? gamerTag[i] : '?';
			}
			return new string(replacedChars);
		}

		public static void DoC(Gfx.Data gfx, SpriteFont font, string text, int x, int y, int w, Color color)
		{
			Vector2 size = font.MeasureString(text);
			// x is the text's centre. The measured width is truncated before halving, so a width
			// of 101 starts the text 50 pixels left of x.
			gfx.CurrentSprites.Batch.DrawString(font, text, new Vector2(x - (int)size.X / 2, y), color);
		}

		public static void DoC(Gfx.Data gfx, Menu.TextWindow textWindow, SpriteFont font, string text, int x, int y, int w, Color color)
		{
			// The window is w wide and centred on x, with a fixed height of 200.
			textWindow.Set(text, font, new Rectangle(x - w / 2, y, w, 200), Menu.TextWindow.Justification.Centre);
			textWindow.Render(gfx, color);
		}
	}
}
