using System;
using System.IO;
using Microsoft.Xna.Framework;
#if MOBILE
using EasyStorage;
#endif

namespace IxviLix.BelrenexGame.Data
{
    public class Options
    {
        /// <summary>
        /// Have we tried to load the options file before? Should we make one?
        /// </summary>
        public bool EverLoaded;

        public int ScreenSizeTweak;
            
        public Options()
        {
            EverLoaded = false;
            ScreenSizeTweak = 0;
        }
        public String Load(StreamReader reader, int version)
        {
            EverLoaded = true;

            String line = reader.ReadLine();
            ScreenSizeTweak = int.Parse(line);
                    
            return reader.ReadLine();
        }
        public void Save(StreamWriter writer)
        {
            writer.WriteLine(ScreenSizeTweak.ToString());
        }
    }
}
