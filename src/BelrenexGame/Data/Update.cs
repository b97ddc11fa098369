/*
 * Bundles the state handed to per-frame update code: shared options and audio, the elapsed time,
 * and one pad per player, all four built with the same stick-remapping flags.
 */
using IxviLix.BelrenexGame.Data.Inputs;

namespace IxviLix.BelrenexGame.Data
{
	public class Update
	{
		public Options Options;
		public Audio Audio;
		public float Elapsed;
		public Pad[] Pads;
		
		public Update(bool isLeftStickAsDpad, bool isRightStickAsShoulder, Options options, Audio audio)
		{
			this.Options = options;
			this.Audio = audio;
			// Array index 0 to 3 matches player One to Four.
			Pads = new Pad[4];
			Pads[0] = new Pad(Microsoft.Xna.Framework.PlayerIndex.One, isLeftStickAsDpad, isRightStickAsShoulder);
			Pads[1] = new Pad(Microsoft.Xna.Framework.PlayerIndex.Two, isLeftStickAsDpad, isRightStickAsShoulder);
			Pads[2] = new Pad(Microsoft.Xna.Framework.PlayerIndex.Three, isLeftStickAsDpad, isRightStickAsShoulder);
			Pads[3] = new Pad(Microsoft.Xna.Framework.PlayerIndex.Four, isLeftStickAsDpad, isRightStickAsShoulder);
		}
	}
}
