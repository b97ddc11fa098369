/*
 * Holds the user's settings as two keyed tables, seeded with defaults in the constructor, and
 * reads and writes them as a line-per-value text stream. Save writes every bool pair, then every
 * int pair, then the asset composition index. Load reads them back in that order, then reads one
 * more line and returns it as a version string. Loading also pushes the stored volume into audio
 * and turns the cheat flags off.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using IxviLix.Menu.Control;
using IxviLix.Gfx;
using Audio = IxviLix.BelrenexGame.Data.Audio;

namespace IxviLix.Data
{
    public class Options
    {
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public Dictionary<string, int> Ints = new Dictionary<string, int>();

        public bool IsDirty = false;
        public bool EverLoaded = false;

        Assets assets;
        Audio audio;
        MyApp myApp;

        public Options(Assets assets, Audio audio, Engine.BaseApp app)
        {
            this.assets = assets;
            this.audio = audio;
            myApp = app as MyApp;

            // These defaults also set how many pairs Load reads per table: seven bools and two
            // ints.
            Bools["smooth_pixels"] = true;

            Ints["stretch_image"] = 0;
            Ints["volume"] = 4;
            Bools["cheat1"] = false;
            Bools["cheat2"] = false;
            Bools["cheat3"] = false;
            Bools["cheat4"] = false;
            Bools["cheat5"] = false;
            Bools["cheat6"] = false;
        }

        public string Load(StreamReader reader, int version)
        {
            // Each pair is a key line then a value line. Values are assigned by key, so pair order
            // within a section does not matter, but the count must match what Save wrote.
            for (int i = 0; i < Bools.Count; ++i)
            {
                string key = reader.ReadLine();
                Bools[key] = bool.Parse(reader.ReadLine());
            }

            for (int i = 0; i < Ints.Count; ++i)
            {
                string key = reader.ReadLine();
                Ints[key] = int.Parse(reader.ReadLine());
            }

            EverLoaded = true;

            // Cheats are forced off after every load, so they never survive a save and reload.
            Bools["cheat1"] = false;
            Bools["cheat2"] = false;
            Bools["cheat3"] = false;
            Bools["cheat4"] = false;
            Bools["cheat5"] = false;
            Bools["cheat6"] = false;

            assets.comp_idx = int.Parse(reader.ReadLine());           

            audio.GlobalVolume = Ints["volume"];

            // A stored stretch mode of 2 falls back to 0 when the app reports a perfect upscale
            // for the screen resolution.
            if (Ints["stretch_image"] == 2 && myApp.IsScreenResPerfectUpscale)
            {
                Ints["stretch_image"] = 0;
            }

            string appVersion = reader.ReadLine();

            return appVersion;
        }

        public void Save(StreamWriter writer)
        {
            for (int i = 0; i < Bools.Count; ++i)
            {
                writer.WriteLine(Bools.ElementAt(i).Key);
                writer.WriteLine(Bools.ElementAt(i).Value.ToString());
            }


            for (int i = 0; i < Ints.Count; ++i)
            {
                writer.WriteLine(Ints.ElementAt(i).Key);
                writer.WriteLine(Ints.ElementAt(i).Value.ToString());
            }

            writer.WriteLine(assets.comp_idx.ToString());

            IsDirty = false;
        }
    }
}
