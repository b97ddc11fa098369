using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    /// <summary>
    /// Wraps one SpriteBatch with nesting. Begin runs only on the first Use(true) and End only when
    /// the count returns to 0, so every Use(true) needs a matching Use(false).
    /// </summary>
    public class Sprites
    {
        public SpriteBatch Batch;
        private Data gfx;

        private int refCount;

        public Sprites(Data gfx)
        {
            this.gfx = gfx;
            Batch = new SpriteBatch(gfx.Dev);
        }

        public void Use(bool use)
        {
            if(use)
            {
                if(refCount == 0)
                {
                    gfx.CurrentSprites = this;
                    Batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                }
                refCount++;
            }
            else
            {
                refCount--;
                if(refCount == 0)
                {                    
                    gfx.CurrentSprites = null;
                    Batch.End();
                }
            }
        }

        /// <summary>
        /// Submits the queued sprites and restarts with the same settings. The batch must already
        /// be begun.
        /// </summary>
        public void Flush()
        {
            Batch.End();
            Batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
        }

        public void DrawScaled(Texture2D tex, int x, int y, int scale, Color color)
        {
            // Scale is a whole multiple: a 16x16 texture at scale 3 is drawn 48x48.
            Batch.Draw(tex, new Rectangle(x,y, tex.Width * scale, tex.Height * scale), color);
        }

    }
}
