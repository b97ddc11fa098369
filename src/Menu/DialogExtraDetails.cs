/*
 * A dialog that shows an extra details panel for whichever icon is selected and swaps panels in
 * steps. SetSelected only records the next icon, and Update carries out the change, hiding the old
 * panel and waiting until it is hidden before showing the new one.
 */
using Microsoft.Xna.Framework.Input;
using IxviLix.Gfx;
using IxviLix.Menu.Control;
using IxviLix.Data;

namespace IxviLix.Menu
{
    public class DialogExtraDetails : DialogBase
    {
        Assets assets;
        IconExtraDetails currentlyShowing;
        IconExtraDetails nextToShow;

        public DialogExtraDetails(Assets assets, DialogMngr dialogMngr, string name, DialogPointer dialogPointer)
            : base(dialogMngr, name, dialogPointer)
        {
            this.assets = assets;
        }

        public override void SetSelected(string name)
        {
            // Selecting a control that is not an IconExtraDetails clears the target, so the
            // current panel is hidden and none is shown after it.
            IconExtraDetails extraDetailsIcon = Controls[name] as IconExtraDetails;

            if (extraDetailsIcon != null)
            {
                nextToShow = extraDetailsIcon;
            }
            else
            {
                nextToShow = null;
            }

            base.SetSelected(name);
        }

        public override void Update(Update update, bool allowInput)
        {
            if (currentlyShowing != nextToShow)
            {
                // With nothing showing, the new panel starts at once; nextToShow cannot be null
                // here because it differs from currentlyShowing.
                if (currentlyShowing == null)
                {
                    currentlyShowing = nextToShow;
                    currentlyShowing.ShowExtraDetails(true);
                }
                else
                {
                    // ShowExtraDetails(false) is called only while the panel is Shown. Waiting for
                    // Hidden means the swap happens once the hide has been done.
                    if (currentlyShowing.ExtraDetailsState == IconExtraDetails.ExtraDetailsStates.Shown)
                    {
                        currentlyShowing.ShowExtraDetails(false);
                    }

                    if (currentlyShowing.ExtraDetailsState == IconExtraDetails.ExtraDetailsStates.Hidden)
                    {
                        if (nextToShow != null)
                        {
                            nextToShow.ShowExtraDetails(true);
                        }

                        currentlyShowing = nextToShow;
                    }
                }
            }

            base.Update(update, allowInput);
        }

        public override void Render(Gfx.Data gfx)
        {
            // Drawn before the base dialog, so the dialog's own controls appear over the panel.
            if (currentlyShowing != null)
            {
                currentlyShowing.RenderExtraDetails(gfx);
            }

            base.Render(gfx);
        }
    }
}
