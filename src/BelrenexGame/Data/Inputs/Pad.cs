/*
 * Merges one gamepad and the shared keyboard into fourteen logical on/off inputs. Update must run
 * exactly once per frame before any query. It copies the last frame's values into old and then
 * rebuilds current, so IsPressed and IsReleased can compare the two frames. Two options let stick
 * deflection beyond half travel also count as the d-pad or the shoulder buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace IxviLix.BelrenexGame.Data.Inputs
{
	public class Pad
	{
		/// <summary>
		/// The member values are the indices into the per-input arrays, and Count sizes those
		/// arrays.
		/// </summary>
		public enum Inputs
		{
			A = 0,
			B = 1,
			X = 2,
			Y = 3,
			Back = 4,
			Start = 5,
			Up = 6,
			Down = 7,
			Left = 8,
			Right = 9,
			LeftShoulder = 10,
			RightShoulder = 11,
			LeftStick = 12,
			RightStick = 13,
			Count = 14
		}

		PlayerIndex playerIndex;
		bool isLeftStickAsDpad;
		bool isRightStickAsShoulder;


		bool[] current = new bool[(int) Inputs.Count];
		bool[] old = new bool[(int) Inputs.Count];
		int[] heldFor = new int[(int) Inputs.Count];
		/// <summary>
		/// Holds the raw stick axes: 0 and 1 are left X and Y, 2 and 3 are right X and Y.
		/// </summary>
		float[] thumbs = new float[4];


		public Pad(PlayerIndex playerIndex, bool isLeftStickAsDpad, bool isRightStickAsShoulder)
		{
			this.playerIndex = playerIndex;
			this.isLeftStickAsDpad = isLeftStickAsDpad;
			this.isRightStickAsShoulder = isRightStickAsShoulder;
		}


		public void Update()
		{
			// Saves the previous frame before overwriting it; a second Update in the same frame
			// would make old equal current and hide every press and release.
			for (int i = 0; i < (int) Inputs.Count; i++)
				old[i] = current[i];


			GamePadState state = GamePad.GetState(playerIndex);
			// The keyboard is not tied to playerIndex, so every Pad instance sees the same keys.
			KeyboardState keyboard = Keyboard.GetState();

			// Buttons.
			current[(int) Inputs.A] = (state.Buttons.A == ButtonState.Pressed || keyboard.IsKeyDown(Keys.S));
			current[(int) Inputs.B] = (state.Buttons.B == ButtonState.Pressed || keyboard.IsKeyDown(Keys.D));
			current[(int) Inputs.X] = (state.Buttons.X == ButtonState.Pressed || keyboard.IsKeyDown(Keys.A));
			current[(int) Inputs.Y] = (state.Buttons.Y == ButtonState.Pressed || keyboard.IsKeyDown(Keys.W));

			current[(int) Inputs.Back] = (state.Buttons.Back == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Escape));
			current[(int) Inputs.Start] = (state.Buttons.Start == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Enter));

			current[(int) Inputs.Up] = (state.DPad.Up == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Up));
			current[(int) Inputs.Down] = (state.DPad.Down == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Down));
			current[(int) Inputs.Left] = (state.DPad.Left == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Left));
			current[(int) Inputs.Right] = (state.DPad.Right == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Right));

			current[(int) Inputs.LeftShoulder] = (state.Buttons.LeftShoulder == ButtonState.Pressed || keyboard.IsKeyDown(Keys.OemOpenBrackets));
			current[(int) Inputs.RightShoulder] = (state.Buttons.RightShoulder == ButtonState.Pressed || keyboard.IsKeyDown(Keys.OemCloseBrackets));
			current[(int) Inputs.LeftStick] = (state.Buttons.LeftStick == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Subtract));
			current[(int) Inputs.RightStick] = (state.Buttons.RightStick == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Add));

			// Left stick.
			thumbs[0] = state.ThumbSticks.Left.X;
			thumbs[1] = state.ThumbSticks.Left.Y;

			// Right stick.
			thumbs[2] = state.ThumbSticks.Right.X;
			thumbs[3] = state.ThumbSticks.Right.Y;

			// Virtual sticks.
			float threshold = 0.5f;

			// The stick is ORed onto the d-pad and keyboard, so it can only add presses. For
			// example, left X at -0.6 sets Left, while exactly -0.5 does not, because the
			// comparison is strict.
			if (isLeftStickAsDpad)
			{
				current[(int) Inputs.Left] |= thumbs[0] < -threshold;
				current[(int) Inputs.Right] |= thumbs[0] > threshold;
				current[(int) Inputs.Up] |= thumbs[1] > threshold;
				current[(int) Inputs.Down] |= thumbs[1] < -threshold;
			}
			// Only the right stick's X axis is used here; its Y is read but maps to nothing.
			if (isRightStickAsShoulder)
			{
				current[(int) Inputs.LeftShoulder] |= thumbs[2] < -threshold;
				current[(int) Inputs.RightShoulder] |= thumbs[2] > threshold;
			}
		}


		/// <summary>
		/// The argument is an Inputs value cast to int; anything outside 0 to 13 throws. This is
		/// true only on the first frame an input is down.
		/// </summary>
		public bool IsPressed(int buttons)	{	return (current[buttons] && !old[buttons]);	}
		public bool IsReleased(int buttons)	{	return (!current[buttons] && old[buttons]);	}
		public bool IsDown(int buttons)		{	return (current[buttons]);					}
	}
}
