/*
 * Holds one tileset cell that is either fixed or cycles through four tile indices; callers run
 * Update once per tick and read CurrentTile. Because this is a struct, Update changes only the
 * copy it is called on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public struct AnimatedTile
    {
        public int CurrentTile;
        int[] tiles;
        int tileMax;
        int animIdx;
        int ticker;
        int speed;

        public AnimatedTile(int idx)
        {
            CurrentTile = idx;
            tiles = null;
            tileMax = 0;
            animIdx = 0;
            ticker = 0;
            speed = 0;
        }

        public AnimatedTile(int speed, int a1, int a2, int a3, int a4)
        {
            this.speed = speed;
            CurrentTile = a1;
            ticker = 0;
            animIdx = 0;
            tiles = new int[4];
            tiles[0] = a1;
            tiles[1] = a2;
            tiles[2] = a3;
            tiles[3] = a4;
            tileMax = 4;
        }

        /// <summary>
        /// With speed 3 the frame advances on every third call: a1 stays for two calls after
        /// construction, then a2, a3 and a4 each last three calls before the cycle returns to a1.
        /// Speed 0 leaves a fixed tile unchanged.
        /// </summary>
        public void Update()
        {
            if (speed > 0)
            {
                ticker++;
                if (ticker >= speed)
                {
                    ticker = 0;
                    animIdx++;
                    if (animIdx >= tileMax)
                    {
                        animIdx = 0;
                    }
                }
                CurrentTile = tiles[animIdx];
            }
        }
    }
}
