using Microsoft.Xna.Framework;

namespace IxviLix.Utils {
	/// <summary>
	/// Integer interpolation from a to b as progress goes 0..limit. The limit must not be zero.
	/// </summary>
	public class Lerp {
		public static Point Calc(Point a, Point b, int progress, int limit) {
			// Integer division truncates, e.g. 0 to 10 at progress 1 of 3 gives 3. Large
			// coordinates times progress can overflow int.
			return new Point(	(b.X*progress+a.X*(limit-progress))/limit,
															(b.Y*progress+a.Y*(limit-progress))/limit);
		}
		public static Vector2 CalcV2(Point a, Point b, int progress, int limit) {
			// The division is done in int before the float cast, so these results are whole
			// numbers too.
			return new Vector2((float)((b.X * progress + a.X * (limit - progress)) / limit),
															(float)((b.Y * progress + a.Y * (limit - progress)) / limit));
		}

		public static Vector2 Calc(int x1, int y1, int x2, int y2, int progress, int limit) {
			return new Vector2(	(float)((x2 * progress + x1 * (limit - progress)) / limit),
																		(float)((y2 * progress + y1 * (limit - progress)) / limit));
		}

		public static Point CalcP(int x1, int y1, int x2, int y2, int progress, int limit) {
			return new Point((x2 * progress + x1 * (limit - progress)) / limit,
															 (y2 * progress + y1 * (limit - progress)) / limit);
		}

		/// <summary>
		/// Ramps between 0 and outputRange, when value is in range [0,rampRange],
		/// then constant at outputRange at range [rampRange,fullRange-rampRange],
		/// and back down at range [fullRange-rampRange; fullRange].
		/// </summary>

		public static int RampUpDown(int value, int outputRange, int rampRange, int fullRange) {
			// Repeats every fullRange. A negative value leaves a negative remainder and gives
			// negative output.
			int result = value % fullRange;
			if (result < rampRange) {
				result = (result * outputRange)/rampRange; // ramp up 
			} else if (result > (fullRange - rampRange)) {
				result -= (fullRange - rampRange);
				// For example, output 100, ramp 10, full 100 and value 95: 5 past 90 gives
				// (10-5)*100/10 = 50.
				result = ((rampRange-result) * outputRange)/rampRange; // ramp down 
			} else {
				result = outputRange;
			}
			return result;
		}

		/// <summary>
		/// Ramps between 0 and outputRange, when value is in range [0,rampRange],
		/// then constant at outputRange at value > rampRange,
		/// </summary>

		public static int RampUp(int value, int outputRange, int rampRange) {
			int result = value;
			if (result >= rampRange) {
				return outputRange;
			} else {
				// A value below zero gives output below zero.
				return (result * outputRange) / rampRange;
			}
		}

		/// <summary>
		/// Ramps between outputRange and 0, when value is in range [0,rampRange],
		/// then constant at 0 at value > rampRange.
		/// </summary>

		public static int RampDown (int value, int outputRange, int rampRange) {
			  return outputRange-RampUp(value,outputRange,rampRange);
		}
	}
}
