/*
 * Tracks signed-in local players through the platform's sign-in and sign-out events, keeping one
 * wrapper per player index that the game can update each frame or look up.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace IxviLix.BelrenexTrc
{
    /// <summary>
    /// Keeps one BelrenexGamer per signed-in local player, stored in the slot given by that player's
    /// PlayerIndex.
    /// </summary>
    public class BelrenexGamers
    {
        /// <summary>
        /// Four slots, with PlayerIndex One through Four mapping to 0 through 3; empty slots are
        /// null.
        /// </summary>
        public BelrenexGamer[] Gamers;

        public BelrenexGamer GetPlayer(PlayerIndex idx)
        {
            // Scans every slot and skips empty ones; returns null when nobody holds idx.
            foreach (BelrenexGamer gamer in Gamers)
                if ((gamer != null) && (gamer.Gamer.PlayerIndex == idx))
                    return gamer;

            return null;
        }

        public BelrenexGamers()
        {
            Gamers = new BelrenexGamer[4];

            SignedInGamer.SignedIn += SignedInGamer_SignedIn;
            SignedInGamer.SignedOut += SignedInGamer_SignedOut;
        }

        public void Update()
        {
            foreach (BelrenexGamer gamer in Gamers)
                if (gamer != null)
                    gamer.Update();
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // The departing wrapper is told before its slot is cleared.
            Gamers[(int)e.Gamer.PlayerIndex].SignedOut(e.Gamer);
            Gamers[(int)e.Gamer.PlayerIndex] = null;
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // A repeated sign-in on an index replaces that slot's wrapper.
            Gamers[(int)e.Gamer.PlayerIndex] = new BelrenexGamer(e.Gamer);
        }

    }
}
