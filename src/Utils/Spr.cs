/*
 * Static drawing helpers that forward to the current sprite batch: at a point, stretched into a
 * rectangle, from a source sub-rectangle, centred, mirrored, rotated, or at an interpolated
 * position.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxviLix.Utils
{
    public class Spr
    {
        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y)
        {
            Do(gfx, tex, x, y, Color.White);
        }
        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y, Color color)
        {
            gfx.CurrentSprites.Batch.Draw(tex, new Vector2(x, y), color);
        }
        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y, Color color, int w, int h)
        {
            gfx.CurrentSprites.Batch.Draw(tex, new Rectangle(x, y, w, h), color);
        }
        /// <summary>
        /// x and y pick the source region in the texture and dx and dy the screen spot; using the
        /// same w and h on both sides means no scaling.
        /// </summary>
        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y, int w, int h, int dx, int dy, Color color)
        {
            gfx.CurrentSprites.Batch.Draw(tex, new Rectangle(dx, dy, w, h), new Rectangle(x, y, w, h), color);
        }
        public static void DoC(Gfx.Data gfx, Texture2D tex, int x, int y, Color color) // draw centred
        {
            // Halves are integer: a 48 by 48 texture at 100, 100 is drawn from 76, 76.
            gfx.CurrentSprites.Batch.Draw(tex, new Vector2(x - tex.Width / 2, y - tex.Height / 2), color);
        }

        public static void DoF(Gfx.Data gfx, Texture2D tex, int x, int y, Color color) // draw left right flipped
        {
            gfx.CurrentSprites.Batch.Draw(tex, new Vector2(x, y), null, color, 0.0f, new Vector2(0.0f, 0.0f), 1.0f, SpriteEffects.FlipHorizontally, 1f);
        }

        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y, Color color, float rot)
        {
            // x and y stay the top-left corner: the origin is the texture centre, so the sprite is
            // placed at the centre and turns about it by rot radians.
            gfx.CurrentSprites.Batch.Draw(tex, new Vector2(x + tex.Width/2, y + tex.Height/2), null, color, rot, new Vector2(tex.Width / 2, tex.Height / 2), 1.0f, SpriteEffects.None, 1.0f);
        }

        public static void Do(Gfx.Data gfx, Texture2D tex, int x, int y, int w, int h, Color color)
        {
            gfx.CurrentSprites.Batch.Draw(tex, new Rectangle(x, y, w, h), color);
        }

        public static void DoLerp(Gfx.Data gfx, Texture2D tex, int x1, int y1, int x2, int y2, int p, int e, Color color)
        {
            // p is clamped to 0..e before being passed to Lerp.Calc with the two end points.
            if (p < 0) { p = 0; }
            if (p > e) { p = e; }
            gfx.CurrentSprites.Batch.Draw(tex, Lerp.Calc(x1, y1, x2, y2, p, e), color);
        }
    }
}
