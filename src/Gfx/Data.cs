namespace IxviLix.Gfx
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Just a set of data to pass throughout the game in update.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Shared by reference across the game. Fields are public and are read and written
        /// directly.
        /// </summary>
        public GraphicsDevice Dev;
        public PresentationParameters Pp;
        public ContentManager Content;
        public Target CurrentTarget;
        public Sprites CurrentSprites;
        /// <summary>
        /// W, H, Scale and the current target and sprites are not set here. They stay zero or null
        /// until assigned elsewhere.
        /// </summary>
        public int W;
        public int H;
        public int Scale;

        public Data(GraphicsDevice device, ContentManager content)
        {
            this.Dev = device;
            this.Pp = device.PresentationParameters;
            this.Content = content;
        }

        /// <summary>
        /// Default render passes.
        /// </summary>
        public enum Passes
        {
            Early,
            Main,
            Late,
        }
    }
}
