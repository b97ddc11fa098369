/*
 * Owns one HighScores record per level, twelve in all, each created by the constructor.
 */
using Microsoft.Xna.Framework;

using EasyStorage;

using IxviLix.BelrenexTrc;
using IxviLix.Gameplay;

namespace IxviLix.Engine
{
    public class LoadSaveMngr
    {
        /// <summary>
        /// levelTotal is a constant, so it can size this array although it is declared below.
        /// </summary>
        public HighScores[] HighScores = new HighScores[levelTotal];
        public const int levelTotal = 12;

        public LoadSaveMngr()
        {
            for (int i = 0; i < levelTotal; i++)
                HighScores[i] = new HighScores();
        }

        public void Save()
        {
        }

        public void Load()
        {
        }
    }
}
