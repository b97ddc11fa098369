/*
 * Thin static wrappers over SpriteBatch: Begin starts a deferred batch whose blend writes only
 * red, green and blue, and each drawing helper maps a point, rectangle or flip onto the matching
 * Draw overload.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.BelrenexGame.Helper
{
	public class Sprites
	{
		
		/// <summary>
		/// The batch sets its own device states at Begin, so the blend and sampler wanted for the
		/// sprites are handed to it.
		/// </summary>
		public static void Begin(SpriteBatch sprites, SamplerState sampler = null)
		{
			// A null sampler leaves the batch on its default sampler.
			sprites.Begin(SpriteSortMode.Deferred, colourOnly, sampler);
		}
		
		/// <summary>
		/// Colour blends as standard alpha-over, but the alpha channel is masked out of the writes,
		/// so the target keeps its existing alpha.
		/// </summary>
		static readonly BlendState colourOnly = new BlendState { ColorSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.InverseSourceAlpha,
			ColorWriteChannels = ColorWriteChannels.Red | ColorWriteChannels.Green | ColorWriteChannels.Blue };
		
		public static void End(SpriteBatch sprites)
		{
			sprites.End();
		}
		
		public static void To(SpriteBatch sprites, Texture2D tex, Color color)
		{
			sprites.Draw(tex, Vector2.Zero, color);
		}
		
		public static void ToP(SpriteBatch sprites, Texture2D tex, Point xy, Color color)
		{
			sprites.Draw(tex, new Vector2(xy.X,xy.Y), color);
		}
		
		public static void ToP_F(SpriteBatch sprites, Texture2D tex, Point xy, Color color, bool isFlipped)
		{
			// Uses no source rectangle, no rotation, a top-left origin and scale 1; only the
			// horizontal flip varies.
			sprites.Draw(tex, new Vector2(xy.X,xy.Y),null, color,0f,Vector2.Zero, 1f, isFlipped?SpriteEffects.FlipHorizontally:SpriteEffects.None,1f);
		}
		
		public static void ToXywh(SpriteBatch sprites, Texture2D tex, int x,int y,int w,int h, Color color)
		{
			sprites.Draw(tex, new Rectangle(x,y,w,h), color);
		}
		
		public static void ToRect(SpriteBatch sprites, Texture2D tex, Rectangle rect, Color color)
		{
			sprites.Draw(tex, rect, color);
		}
		
		public static void RectToP(SpriteBatch sprites, Texture2D tex, Rectangle rect, Point xy, Color color)
		{
			// Here rect is the region of the texture to copy, drawn at xy at its own size.
			sprites.Draw(tex, new Vector2(xy.X,xy.Y), rect, color);
		}
		
		public static void RectToRect(SpriteBatch sprites, Texture2D tex, Rectangle src, Rectangle dst, Color color)
		{
			// Draw takes the destination before the source, the reverse of this method's
			// parameters.
			sprites.Draw(tex, dst, src, color);
		}
	}
}
