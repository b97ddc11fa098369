/*
 * Icons that can show an extra details panel: the base keeps a shown or hidden state and draws
 * nothing, while the other-game subclass draws a large texture at a fixed position whenever that
 * state is not Hidden.
 */
using IxviLix.Gfx;
using Microsoft.Xna.Framework;

namespace IxviLix.Menu.Control
{
    public class IconExtraDetails : Icon
    {
        protected static Rectangle extraBounds = new Rectangle(200, 200, 100, 100);

        protected ExtraDetailsStates extraDetailsState;
        public ExtraDetailsStates ExtraDetailsState { get { return extraDetailsState; } }

        public IconExtraDetails(Assets assets, string name, string texName, int x, int y)
            : base(assets, name, texName, x, y)
        {
            extraDetailsState = ExtraDetailsStates.Hidden;
        }

        public void ShowExtraDetails(bool show)
        {
            // Jumps straight between Hidden and Shown; the transition values are never set here.
            if (show)
                extraDetailsState = ExtraDetailsStates.Shown;
            else
                extraDetailsState = ExtraDetailsStates.Hidden;
        }

        public virtual void RenderExtraDetails(IxviLix.Gfx.Data gfx)
        {
        }

        public enum ExtraDetailsStates
        {
            Hidden,
            TransitionIn,
            Shown,
            TransitionOut
        }
    }

    public class IconOtherGame : IconExtraDetails
    {
        public IconOtherGame(Assets assets, string name, string texName, int x, int y)
            : base(assets, name, texName, x, y)
        {
        }

        public override void RenderExtraDetails(IxviLix.Gfx.Data gfx)
        {
            // Any state other than Hidden, transitions included, draws the full image.
            if (extraDetailsState != ExtraDetailsStates.Hidden)
            {
                Utils.Spr.Do(gfx, assets.Tex("game/platypus_large"), 224, 100);
            }
        }
    }
}
