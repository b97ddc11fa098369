/*
 * Bundles the game manager, graphics device and target size into one object; Game_Base.Init takes
 * its game manager from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame.Mngr;

namespace IxviLix.BelrenexGame.Data
{
    public class Init
    {
        public GameMngr_Base GameMngrBase;

        public Point TargetSize;

        public GraphicsDevice GfxDev;

        public Init(GameMngr_Base gameMngrBase, GraphicsDevice gfxDev, Point size)
        {
            this.GameMngrBase = gameMngrBase;
            this.GfxDev = gfxDev;
            this.TargetSize = size;
        }
    }
}
