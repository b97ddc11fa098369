/*
 * Cog that plays a sound and exits the game when accepted while input is allowed and it is
 * selected.
 */
namespace IxviLix.Menu.Control
{
    public class CogToQuit : Cog
    {
        private Microsoft.Xna.Framework.Game game;

        public CogToQuit(Gfx.Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, Microsoft.Xna.Framework.Game game)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.game = game;
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            // Checked in Update before the base call, so unlike CogToMenu it works in any state,
            // not only OpenActive.
            if (isInputable && IsSelected && update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept))
            {
                ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
                game.Exit();
            }
            base.Update(update, isInputable);
        }
    }
}
