/*
 * A menu button that, while selected during its open-active update and the accept input is
 * pressed, plays a choose sound and raises OnActivated.
 */
using IxviLix.Gfx;
using IxviLix.Data;

namespace IxviLix.Menu.Control
{
    public class CogToMenus : Cog
    {
        public delegate void Activated(CogToMenus sender);
        public event Activated OnActivated;
        public object Tag;

        private bool isForwards;

        public CogToMenus(Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, bool isForwards)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.isForwards = isForwards;
        }

        public override void UpdateOpenActive(Update update, bool isInputable)
        {
            base.UpdateOpenActive(update, isInputable);
            if (IsSelected)
                if (update.Input.Main.IsPressed(UserInput.Inputs.MenuAccept))
                    if (OnActivated != null)
                    {
                        ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
                        OnActivated(this);
                    }
        }
    }
}
