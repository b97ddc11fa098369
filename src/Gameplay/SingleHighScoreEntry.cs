/*
 * Holds one high-score record: a padded name, lives, farthest progress and a medal, plus four
 * flags that combine into a sort key. It also supplies display helpers for the name and medal
 * colour.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxviLix.Gameplay
{
    public class SingleHighScoreEntry
    {
        /// <summary>
        /// Underscores pad the name to three characters; NeatName strips them, so "AB_" shows as
        /// "AB".
        /// </summary>
        public string VisibleName = "___";
        /// <summary>
        /// -1 marks a value not yet set.
        /// </summary>
        public int LivesLeft = -1;
        public int ProgressFarthest = -1;
        public Medals Medal = Medals.None;

        public bool IsSpedUp; // 8 points
        public bool IsWiggled; // 4 points
        public bool IsChameleoned; // 2 points
        public bool IsGlared; // 1 point
        
        public bool JustSet = false;

        public bool isUsed;

        public enum Medals
        {
            Gold,
            Silver,
            Bronze,
            None
        }

        public string NeatName
        {
            get
            {
                return this.VisibleName.Replace("_", "");
            }
        }
        
        /// <summary>
        /// Packs the flags as weights 8, 4, 2 and 1, giving 0 to 15. One higher flag outranks all
        /// lower ones combined; for example sped up alone gives 8, while the other three together
        /// give 7.
        /// </summary>
        public int CheatScoreForSorting
        {
            get
            {
                return
                    (this.IsSpedUp ? 8 : 0) +
                    (this.IsWiggled ? 4 : 0) +
                    (this.IsChameleoned ? 2 : 0) +
                    (this.IsGlared ? 1 : 0);
            }
        }

        public void SetName(string name)
        {
            this.VisibleName = name;
        }

        /// <summary>
        /// Bronze is drawn in orange, and None falls to the default branch as light green.
        /// </summary>
        public Color GetMedalColor()
        {
            switch (this.Medal)
            {
                case Medals.Gold:
                    return Color.Gold;
                case Medals.Silver:
                    return Color.Silver;
                case Medals.Bronze:
                    return Color.Orange;
                default:
                    return Color.LightGreen;
            }
        }
    }
}
