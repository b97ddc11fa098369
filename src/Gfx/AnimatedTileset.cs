/*
 * Keeps one animation slot per tile of a 16 by 16 sheet, 256 in all, and maps raw tile numbers to
 * the frame each slot is on now. The constructor fills the slots through Reset, Update advances
 * every slot once per call, and GetAnimatedTile reads the current frame.
 */
using IxviLix.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public class AnimatedTileset
    {
        public Texture2D Tex;

        private int animationSetIdx;
        /// <summary>
        /// Indexed by zero-based tile number; raw tile numbers reach it shifted down by one.
        /// </summary>
        private AnimatedTile[] animations = new AnimatedTile[16*16];

        public AnimatedTileset(Assets assets, string texName, int animationSetIdx)
        {
            Tex = assets.Tex(texName);
            this.animationSetIdx = animationSetIdx;

            Reset();
        }

        public void Update()
        {
            for (int i = 0; i < 16 * 16; i++)
            {
                animations[i].Update();
            }
        }

        /// <summary>
        /// rawIdx is one-based: rawIdx 17 reads slot 16 and adds one back to the result, so rawIdx
        /// 0 has no slot.
        /// </summary>
        public int GetAnimatedTile(int rawIdx)
        {
            return animations[rawIdx - 1].CurrentTile + 1;
        }

        private void Reset()
        {
            // Every slot first gets a single-argument tile built from its own index; only the
            // slots replaced below differ.
            for (int i = 0; i < 16 * 16; i++)
            {
                animations[i] = new AnimatedTile(i);
            }

            // Only set 1 replaces slots; each replacement lists its own index and the three that
            // follow it.
            if (animationSetIdx == 1)
            {
                animations[16] = new AnimatedTile(35, 16, 17, 18, 19);
                animations[32] = new AnimatedTile(35, 32, 33, 34, 35);
                animations[48] = new AnimatedTile(20, 48, 49, 50, 51);
                animations[64] = new AnimatedTile(20, 64, 65, 66, 67);
                animations[80] = new AnimatedTile(15, 80, 81, 82, 83);
                animations[96] = new AnimatedTile(15, 96, 97, 98, 99);
                animations[112] = new AnimatedTile(10, 112, 113, 114, 115);
                animations[128] = new AnimatedTile(10, 128, 129, 130, 131);
                animations[144] = new AnimatedTile(5, 144, 145, 146, 147);
                animations[160] = new AnimatedTile(5, 160, 161, 162, 163);

                animations[76] = new AnimatedTile(8, 76, 77, 78, 79);
            }
        }
    }
}
