/*
 * CalcLine returns 0 for every input; no argument affects its result.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxviLix.Utils {
	public class CurtainMaths {
		public static int CalcLine(int time,int maxTime,int startX,int maxX,int y,int maxY) {
			return 0;
		}
	}
}
