/*
 * Holds one level's settings: a tileset, names, two-dimensional text tables, debug flags, and a
 * river plan array that the constructor fills with RiverPlan(3) objects.
 */
using IxviLix.Gfx;

namespace IxviLix.Plans
{
    public class LevelPlan
    {
        public RiverPlan[] RiverPlans;
        public AnimatedTileset Tileset;
        public string DisplayName = "displaynamenotset";
        public string HorizonName;
        public string[,] Conversations;
        public string[,] GameOverText;
        public string[,] VictoryText;
        public bool Debug_isColliding = true;
        public bool Debug_isTestMode;

        public LevelPlan(int riverCount, AnimatedTileset tileset)
        {
            RiverPlans = new RiverPlan[riverCount];
            // After construction every slot holds its own RiverPlan; a riverCount of zero gives an
            // empty array, and a negative count throws.
            for (var i = 0; i < riverCount; i++)
                RiverPlans[i] = new RiverPlan(3);
            Tileset = tileset;
        }
    }
}
