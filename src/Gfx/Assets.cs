/*
 * Caches fonts and textures loaded through a content manager under caller-chosen string ids, and
 * resolves the special id "comp_char" to one of 24 numbered texture names chosen by a public
 * index. Loads must come before lookups: Font and Tex cast whatever the Hashtable holds for an id,
 * so an id that was never loaded yields null rather than an exception. Loading again under the
 * same id replaces the earlier entry.
 */
using System.Collections;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public class Assets
    {
        ContentManager content;
        private Hashtable fonts = new Hashtable();
        private Hashtable textures = new Hashtable();
        /// <summary>
        /// Zero-based index into comp_names; the default 21 selects "comp_22". Values outside 0 to
        /// 23 make Tex("comp_char") throw an index-out-of-range exception.
        /// </summary>
        public int comp_idx = 21;
        private string[] comp_names = new string[] { "comp_01",
                                                    "comp_02",
                                                    "comp_03",
                                                    "comp_04",
                                                    "comp_05",
                                                    "comp_06",
                                                    "comp_07",
                                                    "comp_08",
                                                    "comp_09",
                                                    "comp_10",
                                                    "comp_11",
                                                    "comp_12",
                                                    "comp_13",
                                                    "comp_14",
                                                    "comp_15",
                                                    "comp_16",
                                                    "comp_17",
                                                    "comp_18",
                                                    "comp_19",
                                                    "comp_20",
                                                    "comp_21",
                                                    "comp_22",
                                                    "comp_23",
                                                    "comp_24",
                                                    };

        public Assets(ContentManager content)
        {
            this.content = content;
        }

        public void LoadFont(string id, string path)
        {
            SpriteFont font = content.Load<SpriteFont>(path);
            fonts[id] = font;
        }

        public SpriteFont Font(string id)
        {
            return (SpriteFont)fonts[id];
        }

        public Texture2D LoadTexture(string id, string path)
        {
            Texture2D texture = content.Load<Texture2D>(path);
            // A null id loads and returns the texture without caching it, as a Hashtable cannot
            // take a null key.
            if (id != null)
                textures[id] = texture;
            return texture;
        }

        public Texture2D Tex(string id)
        {
            if (id == "comp_char")
            {
                // Resolves the alias by recursing once with the real name, which must itself have
                // been loaded under that id.
                return Tex(comp_names[comp_idx]);
            }
            return (Texture2D)textures[id];
        }
    }
}
