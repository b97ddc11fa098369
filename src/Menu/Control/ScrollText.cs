/*
 * Draws a one-line message that scrolls sideways and repeats, with left and right input changing
 * its speed and direction and an optional vertical bob. Update advances and wraps the offset;
 * Render tiles copies of the text from it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;


namespace IxviLix.Menu.Control
{
    public class ScrollText:Base
    {
        public bool Bounce = false;

        SpriteFont font;
        int x;
        int y;
        int w;
        int scroll;
        int scrollSpeed;
        int textWidth;
        string message;

        public string Message
        {
            set
            {
                // The leading spaces form the gap between repeats and count toward textWidth.
                message = "              " + value;

                Microsoft.Xna.Framework.Vector2 measure = font.MeasureString(message);
                textWidth = (int)measure.X;
            }
        }

        public ScrollText(Assets assets, string name, string text, int x, int y, int w) : base(assets, name)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            scrollSpeed = 2;
            scroll = 0;

            font = assets.Font("debug");
            Message = text;
        }

        /// <summary>
        /// Reopening restarts from the initial speed and offset.
        /// </summary>
        public override void Open(bool isInstant)
        {
            base.Open(isInstant);
            scrollSpeed = 2;
            scroll = 0;
        }

        float angle = 0;
        int realY;

        public override void Update(Update update, bool isInputable)
        {
            if (Bounce)
            {
                angle += 0.1f;
                // angle grows 0.1 per update, so realY swings between y - 40 and y.
                realY = y - 20 + (int)(Math.Sin(angle) * 20);
            }
            else
            {
                realY = y;
            }

            base.Update(update, isInputable);

            UserInput ui = update.Input.Main;
            if (ui != null)
            {
                // Right lowers the speed and Left raises it, held within -5 to 5; a negative speed
                // scrolls the other way.
                if (ui.IsPressedOrRepeated(UserInput.Inputs.Right) && scrollSpeed > -5)
                {
                    scrollSpeed -= 1;
                }
                if (ui.IsPressedOrRepeated(UserInput.Inputs.Left) && scrollSpeed < 5)
                {
                    scrollSpeed += 1;
                }
            }

            scroll += scrollSpeed;
            // Wrapping drops the overshoot: with textWidth 300, 299 plus 2 gives 0.
            if (scroll < 0)
            {
                scroll = textWidth - 1;
            }
            if (scroll >= textWidth)
            {
                scroll = 0;
            }
        }

        public override void Render(Gfx.Data gfx)
        {
            base.Render(gfx);

            // A zero width would stop the loop below from advancing.
            if (textWidth == 0)
            {
                return;
            }

            // Copies start the offset left of x and repeat every textWidth while below w, so w
            // bounds the absolute position.
            for (int i = x - scroll; i < w; i += textWidth)
            {
                gfx.CurrentSprites.Batch.DrawString(font, message, new Microsoft.Xna.Framework.Vector2(i, realY), Microsoft.Xna.Framework.Color.White);
            }
        }
    }
}
