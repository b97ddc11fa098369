using Microsoft.Xna.Framework;

namespace IxviLix.Data
{
    /// <summary>
    /// Holds input for the main player and the four pads.
    /// </summary>
    public class InputMngr
    {
        /// <summary>
        /// Stays null until a player is chosen; controls skip input handling while it is null.
        /// </summary>
        public UserInput Main;
        public UserInput[] Pads = new UserInput[4];

        /// <summary>
        /// Sets UserInput objects for pads.
        /// Main player is initialised as null.
        /// </summary>
        public InputMngr()
        {
            Pads[0] = new UserInput(PlayerIndex.One);
            Pads[1] = new UserInput(PlayerIndex.Two);
            Pads[2] = new UserInput(PlayerIndex.Three);
            Pads[3] = new UserInput(PlayerIndex.Four);
            Main = null;
        }

        /// <summary>
        /// Updates input for all pads.
        /// </summary>
        public void Update()
        {
            // Only the pads are polled here. Main is expected to reference one of these pads,
            // which is how it gets updated.
            Pads[0].Update();
            Pads[1].Update();
            Pads[2].Update();
            Pads[3].Update();
        }
    }
}
