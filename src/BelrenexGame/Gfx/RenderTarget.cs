using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame.Data;

namespace IxviLix.BelrenexGame.Gfx
{
	public class RenderTarget
	{
		public Texture2D Texture { get { return render.GetTexture(); } }
		public Rectangle Rectangle = Rectangle.Empty;
		public Point Size = Point.Zero;
		
		GraphicsDevice gfxDev;
		bool hasDepth;
		RenderTarget2D render, oldRender;
		protected DepthStencilBuffer depth,oldDepth;
		
		public RenderTarget(Init init,Point size,bool hasDepth)
		{
			gfxDev=init.GfxDev;
			this.hasDepth=hasDepth;
			this.Size=size;
			render = new RenderTarget2D(gfxDev,size.X,size.Y,1,SurfaceFormat.Color);
		}
		
		/// <summary>
		/// Calls must come in pairs, true then false. A second true before a false overwrites the
		/// saved target, and it is lost.
		/// </summary>
		public void SetAsCurrent(bool isCurrent)
		{
			if(isCurrent)
			{
				oldRender = gfxDev.GetRenderTarget(0) as RenderTarget2D;
				oldDepth = gfxDev.DepthStencilBuffer;
				
				gfxDev.SetRenderTarget(0,render);
				gfxDev.DepthStencilBuffer=hasDepth ? depth : null;
			}
			else
			{
				// Restores whatever was bound before, which may be null, meaning the back buffer.
				gfxDev.SetRenderTarget(0,oldRender);
				gfxDev.DepthStencilBuffer=oldDepth;
				
				oldRender = null;
				oldDepth=null;
			}
		}
		
		public void Clear(Color color)
		{
			gfxDev.Clear(color);
		}
	}
}
