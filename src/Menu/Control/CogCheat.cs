/*
 * A boolean menu toggle tied to an unlock looked up by the control's own name. While locked, its
 * open-active update is skipped and it shows "??????", or the hint text when selected; once
 * unlocked it shows its normal OFF/ON text.
 */
using IxviLix.Gfx;
using IxviLix.Data;
using Microsoft.Xna.Framework.Audio;
using IxviLix.Gamestates;

namespace IxviLix.Menu.Control
{
    public class CogCheat : CogBool
    {
        private string hintText;
        private FrontEnd frontEnd;

        public CogCheat(Assets assets, string name, string texName, int x, int y, int w, string text, string hintText, bool isIconLeft, FrontEnd frontEnd)
            : base(assets, name, texName, x, y, w, text, isIconLeft, false)
        {
            this.hintText = hintText;
            this.frontEnd = frontEnd;
        }

        public override void UpdateOpening(Update update, bool isInputable)
        {
            base.UpdateOpening(update, isInputable);
            if (!frontEnd.Unlocks.IsAvailable(Name))
                UpdateText();
        }

        public override void UpdateOpenActive(Update update, bool isInputable)
        {
            if (frontEnd.Unlocks.IsAvailable(Name))
                base.UpdateOpenActive(update, isInputable);
        }

        /// <summary>
        /// Text is reset on every render: the option text when unlocked, otherwise the hint or
        /// placeholder depending on selection.
        /// </summary>
        public override void Render(Gfx.Data gfx)
        {
            if (frontEnd.Unlocks.IsAvailable(Name))
            {
                UpdateText();
            }
            else
            {
                if (IsSelected)
                    text = hintText;
                else
                    text = "??????";
            }
            base.Render(gfx);
        }
    }
}
