/*
 * A cog control that leads to another menu and adds nothing to CogToMenu, since its constructor
 * passes every argument to the base unchanged.
 */
using IxviLix.Data;
using IxviLix.Gfx;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxviLix.Menu.Control
{
    public class CogCredits : CogToMenu
    {
        public CogCredits(Assets assets, string name, string texName, int x, int y, string toMenu, int w, string text, bool isIconLeft, bool isForwards) :
            base(assets, name, texName, x, y, toMenu, w, text, isIconLeft, isForwards)
        {
        }
    }
}
