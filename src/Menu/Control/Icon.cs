/*
 * Control that draws one texture at Position and briefly enlarges it while selected. Update counts
 * selected updates in selectedCount, capped at selectedMax or wrapped to zero when PulseOnSelect
 * is set. Render turns that count into a border that grows and then shrinks back.
 */
namespace IxviLix.Menu.Control
{
    public class Icon : Base
    {
        public Microsoft.Xna.Framework.Point Position;
        public bool IsCentred;
        public bool PulseOnSelect;

        private string texName;

        private int selectedCount;
        private int selectedMax;

        public Icon(Gfx.Assets assets, string name, string texName, int x, int y)
            : base(assets, name)
        {
            this.texName = texName;
            this.Position = new Microsoft.Xna.Framework.Point(x, y);
            this.selectedCount = 0;
            this.selectedMax = 16;

            IsCentred = true;
            PulseOnSelect = false;
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            base.Update(update, isInputable);

            if (IsSelected)
            {
                selectedCount++;
                // With a max of 16, a non-pulsing icon holds the count at 16; a pulsing one wraps
                // to 0 once the count reaches 17.
                if (selectedCount > selectedMax)
                {
                    if (PulseOnSelect) { selectedCount = 0; }
                    else { selectedCount = selectedMax; }
                }
            }
            else { selectedCount = 0; }
        }

        public override void Render(Gfx.Data gfx)
        {
            base.Render(gfx);

            Microsoft.Xna.Framework.Graphics.Texture2D tex = assets.Tex(texName);
            int size = selectedCount;
            // Folds the count into a rise and fall: counts 0 to 7 give sizes 0 to 7, count 8 gives
            // 8, and counts 8 to 16 fall back to 0, so a non-pulsing icon ends at its normal size.
            if (size >= selectedMax / 2) { size = selectedMax - size; }
            // Grows the rectangle by size on every side: count 5 gives size 5 and a box 10 pixels
            // wider and taller, moved 5 up and left.
            Microsoft.Xna.Framework.Rectangle destination = new Microsoft.Xna.Framework.Rectangle(Position.X - size, Position.Y - size, tex.Width + size * 2, tex.Height + size * 2);
            if (IsCentred)
            {
                // Uses the unscaled texture size, so the box stays centred on Position as it
                // grows.
                destination.X = destination.X - (tex.Width / 2);
                destination.Y = destination.Y - (tex.Height / 2);
            }
            gfx.CurrentSprites.Batch.Draw(tex, destination, IsSelected ? Microsoft.Xna.Framework.Color.White : Microsoft.Xna.Framework.Color.Gray);
        }
    }
}
