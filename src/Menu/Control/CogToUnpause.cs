/*
 * A menu cog that, when selected and accepted, runs its accept callback, plays the choose sound
 * and hides the in-game pause it was built with.
 */
using System;
using IxviLix.Gamestates;
using Microsoft.Xna.Framework.GamerServices;

namespace IxviLix.Menu.Control
{
    public class CogToUnpause : Cog
    {
        IngamePause ingamePause;

        public CogToUnpause(IxviLix.Gfx.Assets assets, String name, String texName, int x, int y, int w, String text, bool isIconLeft, IngamePause ingamePause)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.ingamePause = ingamePause;
        }

        public override void Update(IxviLix.Data.Update update, bool isInputable)
        {
            // Reacts only while input is allowed; base.Update still runs afterwards on every call.
            if (isInputable && this.IsSelected && update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept))
            {
                if (this.OnAccepted != null)
                {
                    this.OnAccepted(OnAcceptedData);
                }
                ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
                ingamePause.Hide();
            }
            base.Update(update, isInputable);
        }
    }
}
