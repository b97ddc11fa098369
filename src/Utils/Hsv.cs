/*
 * Converts a hue, saturation and value colour to an opaque XNA Color. The hue is wrapped into 0 to
 * 360 degrees, and each 60-degree sector selects which channel takes the full value. The channels
 * are then scaled to 0 to 255 and clamped.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Utils
{
    public class Hsv
    {
        /// <summary>
        /// Hue is in degrees, and S and V are expected in 0 to 1. V at or below 0 gives black, and
        /// S at or below 0 gives a grey of level V. For example (120, 1, 1) yields (0, 255, 0).
        /// </summary>
        public static Color ToRgb(float h, float S, float V)
        {
            Color res;
            res = new Color();

            // Wraps any finite hue into 0 to 360; for example -30 becomes 330.
            var H = h;
            while (H < 0) { H += 360; };
            while (H >= 360) { H -= 360; };

            float R, G, B;
            if (V <= 0f)
            { R = G = B = 0f; }
            else if (S <= 0f)
            {
                R = G = B = V;
            }
            else
            {
                // i is the 60-degree sector and f the position within it. pv, qv and tv are the
                // low, falling and rising channel levels. For example hue 330 with S and V of 1
                // gives i 5, f 0.5, pv 0 and qv 0.5, which becomes (255, 0, 127).
                float hf = H / 60f;
                int i = (int)Math.Floor(hf);
                float f = hf - i;
                float pv = V * (1f - S);
                float qv = V * (1f - S * f);
                float tv = V * (1f - S * (1f - f));
                switch (i)
                {

                    // Red is the dominant color

                    case 0:
                        R = V;
                        G = tv;
                        B = pv;
                        break;

                    // Green is the dominant color

                    case 1:
                        R = qv;
                        G = V;
                        B = pv;
                        break;
                    case 2:
                        R = pv;
                        G = V;
                        B = tv;
                        break;

                    // Blue is the dominant color

                    case 3:
                        R = pv;
                        G = qv;
                        B = V;
                        break;
                    case 4:
                        R = tv;
                        G = pv;
                        B = V;
                        break;

                    // Red is the dominant color

                    case 5:
                        R = V;
                        G = pv;
                        B = qv;
                        break;

                    // Just in case we overshoot on our math by a little, we put these here. Since its a switch it won't slow us down at all to put these here.

                    case 6:
                        R = V;
                        G = tv;
                        B = pv;
                        break;
                    case -1:
                        R = V;
                        G = pv;
                        B = qv;
                        break;

                    default:
                        R = G = B = V; // Just pretend its black/white
                        break;
                }
            }
            // The cast truncates, so 0.5 becomes 127. Clamp catches results outside 0 to 255, such
            // as those from V above 1 or S above 1.
            res.R = (byte)Clamp((int)(R * 255f));
            res.G = (byte)Clamp((int)(G * 255f));
            res.B = (byte)Clamp((int)(B * 255f));
            res.A = 255;
            return res;
        }

        /// <summary>
        /// Limits a channel to the byte range 0 to 255.
        /// </summary>
        private static int Clamp(int i)
        {
            if (i < 0) return 0;
            if (i > 255) return 255;
            return i;
        }
    }
}
