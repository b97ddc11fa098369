/*
 * An empty class whose only member is a parameterless constructor, so it holds no state.
 */
using Microsoft.Xna.Framework;
using IxviLix.Utils;
using IxviLix.Gfx;

namespace IxviLix.Effects
{
	public class Bouncer
	{
		public Bouncer()
		{
		}
	}
}
