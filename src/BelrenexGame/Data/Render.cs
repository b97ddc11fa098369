/*
 * Holds the shared drawing state: a sprite batch built from the given graphics device, plus two
 * render-target slots that the constructor leaves unset.
 */
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame.Gfx;

namespace IxviLix.BelrenexGame.Data
{
    public class Render
    {
        public IxviLix.BelrenexGame.Gfx.RenderTarget CurrentRenderTarget;
        public IxviLix.BelrenexGame.Gfx.RenderTarget FinalRenderTarget;

        public SpriteBatch Sprites;

        public Render(GraphicsDevice gfxDev)
        {
            Sprites = new SpriteBatch(gfxDev);
        }
    }
}
