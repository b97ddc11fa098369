/*
 * Keeps an integer between min and max that the accept or right input raises and the left input
 * lowers by step while the control is selected and fully open, wrapping past either end. On every
 * update it writes the value into the cog's text through a format string.
 */
namespace IxviLix.Menu.Control
{
    using IxviLix.Data;
    using IxviLix.Gfx;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// A cog control that cycles a numeric value between a minimum and a maximum
    /// while selected and shows it in its text.
    /// </summary>
    public class ControlCogSlider : Cog
    {
        private string originalText;
        private string optionName;
        private int min;
        private int max;
        private int step;
        private int val;

        public ControlCogSlider(Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, 
            string optionName, int min, int max, int step, int val)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.originalText = text;
            this.optionName = optionName;
            this.min = min;
            this.max = max;
            this.step = step;
            this.val = val;
        }

        public override void Update(Update update, bool isInputable)
        {
            base.Update(update, isInputable);

            if (this.State == States.OpenActive && this.IsSelected)
            {
                if (update.Input.Main.IsPressed(UserInput.Inputs.MenuAccept) || update.Input.Main.IsPressed(UserInput.Inputs.MenuRight))
                {
                    // Wraps to the other end instead of clamping: with min 0, max 10 and step 3,
                    // the value goes from 9 to 0 rather than 12.
                    this.val += this.step;
                    if (this.val > this.max)
                        this.val = this.min;
                }
                else if (update.Input.Main.IsPressed(UserInput.Inputs.MenuLeft))
                {
                    this.val -= this.step;
                    if (this.val < this.min)
                        this.val = this.max;
                }
            }

            // Runs on every update, selected or not; originalText stays unchanged as the format,
            // and {0} in it takes the value.
            this.text = string.Format(this.originalText, val);
        }
    }
}
