using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public class Target
    {
        public Texture2D Texture
        {
            get { return render.GetTexture(); }
        }

		public Sprites Sprites;
        protected bool hasDepth;

		public Rectangle Rectangle = new Rectangle(0, 0, 0, 0);
		public Vector2 Size = Vector2.Zero;

		protected RenderTarget2D render;
		protected DepthStencilBuffer depth;
        protected DepthStencilBuffer oldDepth;
		protected Data gfx;

        protected Target(Data gfx, bool hasDepth)
        {
			this.gfx = gfx;
            this.hasDepth = hasDepth;
			Sprites = new Sprites(gfx);
		}

		public Target(Data gfx, int width, int height, bool hasDepth)
		{
			this.gfx = gfx;
			this.hasDepth = hasDepth;
			Sprites = new Sprites(gfx);

			Rectangle.Width = width;
			Rectangle.Height = height;

			Size.X = width;
			Size.Y = height;

			render = new RenderTarget2D(gfx.Dev, width, height, 1, SurfaceFormat.Color);

			if (hasDepth)
			{
				depth = new DepthStencilBuffer(gfx.Dev, width, height, DepthFormat.Depth24Stencil8);
			}
		}

		public void SetAsRenderTarget(bool set)
		{
			if (set)
			{
				// Stores the device's current depth buffer so it can be put back when this target
				// is released; calls should be paired as set, then unset.
				gfx.CurrentTarget = this;
				gfx.Dev.SetRenderTarget(0, render);

				oldDepth = gfx.Dev.DepthStencilBuffer;
				if (hasDepth)
				{
					gfx.Dev.DepthStencilBuffer = depth;
				}
				else
				{
					// A target without depth gets no depth buffer bound while it is active.
					gfx.Dev.DepthStencilBuffer = null;
				}
			}
			else
			{
				gfx.Dev.SetRenderTarget(0, null);

				// Restores the depth buffer that was saved when this target was set.
				gfx.Dev.DepthStencilBuffer = oldDepth;
				if (hasDepth)
				{
					oldDepth = null;
				}
				gfx.CurrentTarget = null;
			}
		}
	}

	public class TargetMain : Target
	{
		public TargetMain(Data gfx, bool hasDepth) : base(gfx, hasDepth)
		{
			// The main target wraps whatever render target the device currently has in slot 0, and
			// takes its size from the back buffer.
			render = (RenderTarget2D)gfx.Dev.GetRenderTarget(0);
			depth = hasDepth ? gfx.Dev.DepthStencilBuffer : null;

			Rectangle.Width = gfx.Pp.BackBufferWidth;
			Rectangle.Height = gfx.Pp.BackBufferHeight;
		}
	}
}
