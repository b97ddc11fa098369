/*
 * Target wraps an off-screen RenderTarget2D together with its own Sprites batch and its size.
 * SetAsRenderTarget(true) binds it on the device and records it in gfx.CurrentTarget, and
 * SetAsRenderTarget(false) clears both. TargetMain stands for the screen: its size comes from the
 * back buffer parameters.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public class Target
    {
        public Texture2D Texture
        {
            get { return render; }
        }

		public Sprites Sprites;
        protected bool hasDepth;

		public Rectangle Rectangle = new Rectangle(0, 0, 0, 0);
		public Vector2 Size = Vector2.Zero;

		protected RenderTarget2D render;
		protected Data gfx;

        /// <summary>
        /// Leaves render, Rectangle and Size unset for a subclass to fill in.
        /// </summary>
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

			// No mipmaps; a 24-bit depth, 8-bit stencil buffer is attached only when hasDepth is
			// true.
			render = new RenderTarget2D(gfx.Dev, width, height, false, SurfaceFormat.Color, hasDepth ? DepthFormat.Depth24Stencil8 : DepthFormat.None);
		}

		public void SetAsRenderTarget(bool set)
		{
			if (set)
			{
				// Depth is part of the target; calls should be paired as set, then unset.
				gfx.CurrentTarget = this;
				gfx.Dev.SetRenderTarget(render);
			}
			else
			{
				// Unsetting binds the back buffer, not whichever target was set before, so set
				// calls cannot be nested.
				gfx.Dev.SetRenderTarget(null);
				gfx.CurrentTarget = null;
			}
		}
	}

	public class TargetMain : Target
	{
		public TargetMain(Data gfx, bool hasDepth) : base(gfx, hasDepth)
		{
			// If no target is bound, FirstOrDefault yields an empty binding, so render is null and
			// binding this target draws to the back buffer.
			render = (RenderTarget2D)gfx.Dev.GetRenderTargets().FirstOrDefault().RenderTarget;

			Rectangle.Width = gfx.Pp.BackBufferWidth;
			Rectangle.Height = gfx.Pp.BackBufferHeight;
			Size.X = Rectangle.Width;
			Size.Y = Rectangle.Height;
		}
	}
}
