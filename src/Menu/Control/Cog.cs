/*
 * Selectable menu entry drawn as a rotating cog with a text banner that extends right of the cog
 * when IsIconLeft is set, and left otherwise. The constructor moves Position half the width toward
 * the icon side, while textPosition keeps the given point for the text. Rotation advances only
 * while the control holds the dialog pointer. Subclasses and the OnAccepted callback supply what
 * happens on accept.
 */
namespace IxviLix.Menu.Control
{
    public class Cog : Icon
    {

        public delegate void Accepted(object data);

        public bool IsIconLeft;
        public float Rotation;
        public Accepted OnAccepted;
        public object OnAcceptedData;

        private int width;
        protected string text;
        private Microsoft.Xna.Framework.Point textPosition;
        private Microsoft.Xna.Framework.Graphics.Texture2D cogTex;

        public Cog(Gfx.Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft)
            : base(assets, name, texName, x, y)
        {
            IsIconLeft = isIconLeft;
            this.text = text;
            this.width = w;
            this.textPosition = new Microsoft.Xna.Framework.Point(x, y);
            cogTex = assets.Tex("menu/cog_48");
            // With x = 400 and w = 300, Position.X becomes 250 when the icon is on the left and
            // 550 when it is on the right.
            Position.X = Position.X + ((isIconLeft) ? -(w / 2) : (w / 2));
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            // Grows by 0.04 on each update that has the pointer and keeps its value otherwise, so
            // the cog stops where it was.
            if (hasPointer) { Rotation += 0.04f; }
            base.Update(update, isInputable);
        }

        public override void Render(Gfx.Data gfx)
        {
            // Point is a struct, so shifting this copy to the cog's top-left corner leaves
            // Position unchanged.
            Microsoft.Xna.Framework.Point cogPos = Position;
            cogPos.X = cogPos.X - (cogTex.Width / 2);
            cogPos.Y = cogPos.Y - (cogTex.Height / 2);
            Utils.Spr.Do
            (
                gfx, cogTex, cogPos.X, cogPos.Y,
                IsSelected ? Microsoft.Xna.Framework.Color.White : Microsoft.Xna.Framework.Color.Gray,
                Rotation
            );
            // Half-transparent black when not selected, mostly opaque red when selected.
            Microsoft.Xna.Framework.Color bgCol = new Microsoft.Xna.Framework.Color((byte)0, (byte)0, (byte)0, (byte)128);
            if (IsSelected) { bgCol = new Microsoft.Xna.Framework.Color((byte)255, (byte)0, (byte)0, (byte)192); }
            if (IsIconLeft)
            {
                Utils.Spr.Do(gfx, assets.Tex("menu/cogtext_48_l"), cogPos.X, cogPos.Y, bgCol);
                // The banner caps are laid out as 48 pixels wide: the right cap starts width - 48
                // from the cog's left edge and the middle strip fills the width - 96 between, so
                // width needs to be at least 96.
                Utils.Spr.Do(gfx, assets.Tex("menu/cogtext_48_r"), cogPos.X + width - 48, cogPos.Y, bgCol);
                gfx.CurrentSprites.Batch.Draw
                (
                    assets.Tex("menu/cogtext_48_m"),
                    new Microsoft.Xna.Framework.Rectangle(cogPos.X + 48, cogPos.Y, width - 96, 48),
                    bgCol
                );
            }
            else
            {
                // Mirrored layout: the right cap sits width - 48 to the left of the cog's corner
                // and the middle strip starts width - 96 to the left.
                Utils.Spr.DoF(gfx, assets.Tex("menu/cogtext_48_l"), cogPos.X, cogPos.Y, bgCol);
                Utils.Spr.DoF(gfx, assets.Tex("menu/cogtext_48_r"), cogPos.X - width + 48, cogPos.Y, bgCol);
                gfx.CurrentSprites.Batch.Draw
                (
                    assets.Tex("menu/cogtext_48_m"),
                    new Microsoft.Xna.Framework.Rectangle(cogPos.X - width + 96, cogPos.Y, width - 96, 48),
                    bgCol
                );
            }
            // The icon texture from the base class is drawn last, over the cog and banner.
            base.Render(gfx);
            Microsoft.Xna.Framework.Graphics.SpriteFont debug = assets.Font("debug");
            // Text uses the original constructor point raised 13 pixels, not the shifted Position,
            // across the full width.
            Utils.Txt.DoC
            (
                gfx, ParentDialog.DialogMngr.TextWindow, debug, text,
                textPosition.X, textPosition.Y - 13, width,
                IsSelected ? Microsoft.Xna.Framework.Color.Black : Microsoft.Xna.Framework.Color.Goldenrod
            );
        }
    }
}
