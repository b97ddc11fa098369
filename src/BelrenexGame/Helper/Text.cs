/*
 * Static helpers that draw a string with a sprite batch at a left, centred or right-aligned
 * position; the aligned variants measure the text first and return its width.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxviLix.BelrenexGame.Helper
{
    public class Text
    {
        public static void Render(SpriteBatch sprites, SpriteFont font, string text, Vector2 xy, Color color)
        {
            sprites.DrawString(font, text, xy, color);
        }

        public static void Render(SpriteBatch sprites, SpriteFont font, string text, Point xy, Color color)
        {
            sprites.DrawString(font, text, new Vector2(xy.X, xy.Y), color);
        }

        public static float RenderC(SpriteBatch sprites, SpriteFont font, string text, Point xy, Color color)
        {
            Vector2 size = font.MeasureString(text);
            // Centring shifts left by half the measured width and truncates to a whole pixel, e.g.
            // a 51-pixel string at X=100 starts at 74 (100 - 25.5 = 74.5, cast to 74).
            int x = (int)((xy.X) - size.X * 0.5f);
            sprites.DrawString(font, text, new Vector2(x, xy.Y), color);
            return size.X;
        }

        public static float RenderR(SpriteBatch sprites, SpriteFont font, string text, Point xy, Color color)
        {
            Vector2 size = font.MeasureString(text);
            // The text ends at xy.X; the returned width lets a caller place neighbouring text.
            int x = (int)((xy.X) - size.X);
            sprites.DrawString(font, text, new Vector2(x, xy.Y), color);
            return size.X;
        }
    }
}
