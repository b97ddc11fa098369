/*
 * Wraps an offscreen colour texture that drawing can be redirected into and then read back as a
 * texture, putting the previously bound target back when done.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame.Data;

namespace IxviLix.BelrenexGame.Gfx
{
	public class RenderTarget
	{
		public Texture2D Texture { get { return render; } }
		public Rectangle Rectangle = Rectangle.Empty;
		public Point Size = Point.Zero;
		
		GraphicsDevice gfxDev;
		bool hasDepth;
		RenderTarget2D render, oldRender;
		
		public RenderTarget(Init init,Point size,bool hasDepth)
		{
			gfxDev=init.GfxDev;
			this.hasDepth=hasDepth;
			this.Size=size;
			// PreserveContents keeps the pixels when the target is unbound and later rebound.
			render = new RenderTarget2D(gfxDev,size.X,size.Y,false,SurfaceFormat.Color,hasDepth ? DepthFormat.Depth24Stencil8 : DepthFormat.None,0,RenderTargetUsage.PreserveContents);
		}
		
		public void SetAsCurrent(bool isCurrent)
		{
			if(isCurrent)
			{
				// Only one previous target is kept, so true and false calls must pair without
				// nesting; with nothing bound it saves null, which later restores the back buffer.
				oldRender = gfxDev.GetRenderTargets().FirstOrDefault().RenderTarget as RenderTarget2D;
				
				gfxDev.SetRenderTarget(render);
			}
			else
			{
				gfxDev.SetRenderTarget(oldRender);
				
				oldRender = null;
			}
		}
		
		public void Clear(Color color)
		{
			gfxDev.Clear(color);
		}
	}
}
