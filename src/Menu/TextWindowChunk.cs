/*
 * Holds one parsed piece of window text: its kind, its character range in the source string, the
 * extracted text, and its layout bounds, texture and colour. Reset clears it for reuse. CalcText
 * must run before SetColour, because the colour is picked from the extracted tag text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Menu
{
    public struct TextWindowChunk
    {
        public enum Types
        {
            None,
            NewLine,
            Space,
            String,
            Icon,
            Colour
        }

        public Types Type;

        public int StartIdx;
        public int EndIdx;

        public string Text;

        public Rectangle Bounds;
        public Texture2D Tex;

        public Color Color;

        public void Reset()
        {
            Type = Types.None;
            // Reset leaves the indices at -1 and the colour at magenta, so CalcText cannot be
            // called on a cleared chunk until both indices are set.
            StartIdx = -1;
            EndIdx = -1;
            Text = string.Empty;
            Tex = null;
            Bounds = default(Rectangle);
            Color = Color.Magenta;
        }

        public void CalcText(string text)
        {
            // EndIdx is exclusive. With StartIdx 3 and EndIdx 6, the substring is three characters
            // long, from index 3 to index 5.
            Text = text.Substring(StartIdx, EndIdx - StartIdx);
        }

        public void SetColour()
        {
            // CalcText must run first, because the colour is chosen from the tag text.
            // Unknown tags get the same colour as "ori".
            switch(Text)
            {
                case "ori": Color = Color.Transparent; break;
                case "red": Color = Color.Red; break;
                case "blu": Color = Color.Blue; break;
                case "gre": Color = Color.DarkGreen; break;
                case "yel": Color = new Color(128,128,0); break;

                default: Color = Color.Transparent; break;
            }
        }
    }
}
