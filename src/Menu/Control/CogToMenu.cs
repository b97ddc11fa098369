/*
 * Cog that, on accept while open and selected, runs the OnAccepted callback, plays a forward or
 * back sound, and asks the dialog manager to open the menu named toMenu.
 */
namespace IxviLix.Menu.Control
{
    public class CogToMenu : Cog
    {
        private string toMenu;
        private bool isForwards;
        public CogToMenu(Gfx.Assets assets, string name, string texName, int x, int y, string toMenu, int w, string text, bool isIconLeft, bool isForwards)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.toMenu = toMenu;
            this.isForwards = isForwards;
        }

        public override void UpdateOpenActive(Data.Update update, bool isInputable)
        {
            base.UpdateOpenActive(update, isInputable);

            // Checked only in the OpenActive hook, so accepting does nothing while opening or
            // closing; a target of "dummy" turns the accept off.
            if (IsSelected && update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept) && toMenu != "dummy")
            {
                // The callback runs before the menu switch.
                if (OnAccepted != null) { OnAccepted.Invoke(OnAcceptedData); }
                if (isForwards) { ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose"); }
                else { ParentDialog.DialogMngr.Audio.PlaySfx("menu_trans_out"); }
                ParentDialog.DialogMngr.OpenMenu(toMenu, isForwards);
            }
        }
    }
}
