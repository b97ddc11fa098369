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
        private BlendState blend = BlendState.NonPremultiplied;
        private SamplerState sampler = SamplerState.LinearClamp;

        /// <summary>
        /// The blend and sampler states Begin passes to the batch. Setting one while the batch is
        /// begun flushes it, so the state holds for the sprites drawn after it; the batch's end puts
        /// both back to plain alpha blending and linear filtering, on the device too.
        /// </summary>
        public BlendState Blend { set { blend = value; if (refCount > 0) Flush(); } }
        public SamplerState Sampler { set { sampler = value; if (refCount > 0) Flush(); } }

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
                    Batch.Begin(SpriteSortMode.Deferred, blend, sampler);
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
                    gfx.Dev.BlendState = blend = BlendState.NonPremultiplied;
                    gfx.Dev.SamplerStates[0] = sampler = SamplerState.LinearClamp;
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
            Batch.Begin(SpriteSortMode.Deferred, blend, sampler);
        }

        public void DrawScaled(Texture2D tex, int x, int y, int scale, Color color)
        {
            // Scale is a whole multiple: a 16x16 texture at scale 3 is drawn 48x48.
            Batch.Draw(tex, new Rectangle(x,y, tex.Width * scale, tex.Height * scale), color);
        }

    }
}
