/*
 * Wraps a signed-in gamer, setting its presence to at-menu, and from Update fetches its profile
 * asynchronously into Profile.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace IxviLix.BelrenexTrc
{
    public class BelrenexGamer
    {
        public SignedInGamer Gamer;
        public GamerProfile Profile;
        IAsyncResult asyncResult;

        public BelrenexGamer(SignedInGamer gamer)
        {
            Gamer = gamer;
            gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            gamer.Presence.PresenceValue = 0;
        }

        public void Update()
        {
            // A non-null asyncResult marks a request in flight, so at most one fetch runs at a
            // time; Profile stays null until the callback stores it.
            if (Profile == null && asyncResult == null)
            {
                asyncResult = Gamer.BeginGetProfile(new AsyncCallback(BeginGetProfile_Callback), null);
            }
        }

        public void SignedOut(SignedInGamer gamer)
        {
        }

        void BeginGetProfile_Callback(IAsyncResult ar)
        {
            Profile = Gamer.EndGetProfile(ar);
            asyncResult = null;
        }
    }
}
