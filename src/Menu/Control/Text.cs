/*
 * Draws a line of text at a fixed position with a drop shadow: a black copy 3 pixels lower, then
 * the white text on top. Setting Message also measures the new text's width with the control's
 * font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Menu.Control
{
    public class Text : Control.Base
    {
        SpriteFont font;
        int x, y;
        int scroll, scrollSpeed;
        int textWidth;
        string message;
        public string Message
        {
            set
            {
                message = value;
                var strSize = font.MeasureString(message);
                textWidth = (int)strSize.X;
            }
        }

        public Text(Gfx.Assets assets, string name, string text, int x, int y, string fontName)
            : base(assets, name)
        {
            this.x = x;
            this.y = y;
            scrollSpeed = 2;
            scroll = 0;
            font = assets.Font(fontName);
            // The font is loaded before Message is set because the setter measures the text with
            // it.
            Message = text;
        }
        /// <summary>
        /// Reopening the control puts scroll and scroll speed back to their starting values.
        /// </summary>
        public override void Open(bool isInstant)
        {
            base.Open(isInstant);
            scrollSpeed = 2;
            scroll = 0;
        }
        public override void Render(Gfx.Data gfx)
        {
            base.Render(gfx);
            gfx.CurrentSprites.Batch.DrawString(font, message, new Vector2(x, y + 3), Color.Black);
            gfx.CurrentSprites.Batch.DrawString(font, message, new Vector2(x, y), Color.White);
        }
    }
}
