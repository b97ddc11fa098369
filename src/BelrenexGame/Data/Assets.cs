/*
 * Keeps fonts and textures loaded through one ContentManager in public dictionaries keyed by
 * caller-chosen ids, so later code looks assets up by id instead of by path.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace IxviLix.BelrenexGame.Data
{
    public class Assets
    {
        private ContentManager content;

        public Dictionary<string, SpriteFont> Fonts = new Dictionary<string, SpriteFont>();
        public Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();

        public Assets(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// Loading again under an id that is already stored replaces its entry.
        /// </summary>
        public void LoadFont(string id, string path)
        {
            Fonts[id] = content.Load<SpriteFont>(path);
        }

        public void LoadTexture(string id, string path)
        {
            Textures[id] = content.Load<Texture2D>(path);
        }
    }
}
