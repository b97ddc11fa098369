/*
 * Static helpers that make a Gfx render target the Render's current one and flag it active, or
 * unflag it and detach it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IxviLix.BelrenexGame.Data;
using BelrenexGfx = IxviLix.BelrenexGame.Gfx;

namespace IxviLix.BelrenexGame.Helper {
	public class RenderTarget {

		public static void SetCurrent(Render render, BelrenexGfx.RenderTarget renderTarget) {
			render.CurrentRenderTarget = renderTarget;
			render.CurrentRenderTarget.SetAsCurrent(true); 
		}

		public static void ClearCurrent(Render render) {
			// A target must be current here, because SetAsCurrent is called on it before the field
			// is set to null.
			render.CurrentRenderTarget.SetAsCurrent(false);
			render.CurrentRenderTarget = null;
		}
	}
}
