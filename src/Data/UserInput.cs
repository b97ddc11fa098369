/*
 * Tracks one player's buttons frame by frame, merging that player's gamepad with the shared
 * keyboard into one array of named inputs. Update moves the current state into the previous one
 * and polls both devices. It adds left-stick deflection to the directions, copies the menu aliases
 * from the base buttons, and counts how many consecutive updates each input has been down. The
 * queries compare current with previous state or read those counters, so Update must run once per
 * frame before any query.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace IxviLix.Data
{
    public class UserInput
    {
        public PlayerIndex Idx; 

        /// <summary>
        /// All three arrays are indexed by the Inputs enum and sized by its Count sentinel, so new
        /// inputs must be added before Count.
        /// </summary>
        bool [] current = new bool[(int)Inputs.Count];
        bool [] old = new bool[(int)Inputs.Count];
        /// <summary>
        /// The number of consecutive Update calls in which the input has been down. It is 1 on the
        /// update where the press first appears and resets to 0 on release.
        /// </summary>
        int[] heldFor = new int[(int)Inputs.Count];

        public UserInput(PlayerIndex playerIdx)
        {
            Idx = playerIdx;
        }
        
        public bool IsPressed(Inputs buttons)
        {
            // True only on the single update where the input goes from up to down.
            return current[(int)buttons] && !old[(int)buttons];
        }

        public bool IsPressedOrRepeated(Inputs buttons)
        {
            int heldCount = heldFor[(int)buttons];
            const int delay = 40;
            const int repeat = 4;
            // Fires on the first press, then after 40 held updates, then every 4 after that. Since
            // heldFor is 1 on the press, repeats come at counts 40, 44, 48 and so on.
            return IsPressed(buttons) || (IsDown(buttons) && heldCount >= delay && ((heldCount - delay) % repeat) == 0);
        }

        public bool IsReleased(Inputs buttons)
        {
            // True only on the single update after the input goes from down to up.
            return !current[(int)buttons] && old[(int)buttons];
        }

        public bool IsDown(Inputs buttons)
        {
            return current[(int)buttons];
        }

        public void Update()
        {
            for (int i = 0; i < (int)Inputs.Count; ++i)
            {
                old[i] = current[i];
            }

            GamePadState gamePadState = GamePad.GetState(Idx);
            // The keyboard is not tied to a player index, so every UserInput instance reads the
            // same keys.
            KeyboardState keyboardState = Keyboard.GetState();

            current[(int)Inputs.A] = (gamePadState.Buttons.A == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Z));
            current[(int)Inputs.B] = (gamePadState.Buttons.B == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.S));
            current[(int)Inputs.X] = (gamePadState.Buttons.X == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.A));
            current[(int)Inputs.Y] = (gamePadState.Buttons.Y == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.W));
            current[(int)Inputs.Back] = (gamePadState.Buttons.Back == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Escape));
            current[(int)Inputs.Start] = (gamePadState.Buttons.Start == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Enter));
            current[(int)Inputs.Up] = (gamePadState.DPad.Up == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Up));
            current[(int)Inputs.Down] = (gamePadState.DPad.Down == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Down));
            current[(int)Inputs.Left] = (gamePadState.DPad.Left == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Left));
            current[(int)Inputs.Right] = (gamePadState.DPad.Right == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Right));
            current[(int)Inputs.LeftShoulder] = (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.OemOpenBrackets));
            current[(int)Inputs.RightShoulder] = (gamePadState.Buttons.RightShoulder == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.OemCloseBrackets));
            current[(int)Inputs.LeftStick] = (gamePadState.Buttons.LeftStick == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Subtract));
            current[(int)Inputs.RightStick] = (gamePadState.Buttons.RightStick == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Add));

            const float threshold = 0.7f;
            // A stick pushed past 0.7 on an axis counts as that direction, ORed onto the d-pad and
            // arrow-key result.
            current[(int)Inputs.Up] |= gamePadState.ThumbSticks.Left.Y > threshold;
            current[(int)Inputs.Down] |= gamePadState.ThumbSticks.Left.Y < -threshold;
            current[(int)Inputs.Left] |= gamePadState.ThumbSticks.Left.X < -threshold;
            current[(int)Inputs.Right] |= gamePadState.ThumbSticks.Left.X > threshold;

            // Set menu input aliases
            current[(int)Inputs.MenuActivate] = current[(int)Inputs.Start];
            // MenuAccept and MenuSkip both mirror A, so one press sets both.
            current[(int)Inputs.MenuAccept] = current[(int)Inputs.A];
            current[(int)Inputs.MenuUp] = current[(int)Inputs.Up];
            current[(int)Inputs.MenuDown] = current[(int)Inputs.Down];
            current[(int)Inputs.MenuLeft] = current[(int)Inputs.Left];
            current[(int)Inputs.MenuRight] = current[(int)Inputs.Right];
            current[(int)Inputs.MenuSkip] = current[(int)Inputs.A];
            current[(int)Inputs.MenuCancel] = current[(int)Inputs.B];

            // These three read only the gamepad, so no key triggers them.
            current[(int)Inputs.KittenTop] = (gamePadState.Buttons.Y == ButtonState.Pressed || gamePadState.Buttons.LeftShoulder == ButtonState.Pressed);
            current[(int)Inputs.KittenMiddle] = (gamePadState.Buttons.X == ButtonState.Pressed);
            current[(int)Inputs.KittenBottom] = (gamePadState.Buttons.A == ButtonState.Pressed || gamePadState.Buttons.RightShoulder == ButtonState.Pressed);

            // Runs after every alias is set, so alias inputs also get hold counts and work with
            // IsPressedOrRepeated.
            for (int i = 0; i < (int)Inputs.Count; ++i)
            {
                if (current[i])
                {
                    heldFor[i]++;
                }
                else
                {
                    heldFor[i] = 0;
                }
            }
        }

        public enum Inputs
        {
            A,
            B,
            X,
            Y,
            Back,
            Start,
            Up,
            Down,
            Left,
            Right,

            LeftShoulder,
            RightShoulder,
            LeftStick,
            RightStick,

            MenuActivate,
            MenuAccept,
            MenuUp,
            MenuDown,
            MenuLeft,
            MenuRight,
            MenuSkip,
            MenuCancel,

            KittenTop,
            KittenMiddle,
            KittenBottom,

            Count,
        };
    }
}
