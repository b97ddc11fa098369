/*
 * Holds a river level's collision grid as strings, one character per tile, with row offset CollY
 * added to every row a caller gives. Tile numbers are read and written through a character
 * encoding, and GetDistanceToLevelEnd scans row 0 for tile 8. SetColl must be called before any
 * grid access, because the constructor only creates the render layer plans.
 */
namespace IxviLix.Plans
{
    public class RiverPlan
    {
        public string[] CollTiles;
        public int CollY;
        public int KittenY;
        public int Length;
        public RenderLayerPlan[] RenderLayerPlans;
        public int GetColl(int x, int y)
        {
            // Example: a character with code 42 gives tile 8, the tile GetDistanceToLevelEnd
            // searches for.
            int result = CollTiles[y + CollY][x];
            // A space (32) is the empty tile 0; any other character is shifted down by 34 to its
            // tile number.
            result = result == 32 ? 0 : result - 34;
            return result;
        }
        public string GetRow(int y)
        {
            return CollTiles[y + CollY];
        }
        public int GetDistanceToLevelEnd()
        {
            // Returns the first column in row 0 that holds tile 8, or -1 if there is none.
            for (int i = 0; i < Length; i++)
            {
                if (GetColl(i, 0) == 8)
                {
                    return i;
                }
            }
            return -1;
        }
        public void Debug_SetColl(int x, int y, int tile)
        {
            // Reverses GetColl's encoding, then rebuilds the row string around column x, since
            // strings cannot be edited in place.
            tile = tile == 0 ? 32 : tile + 34;
            string row = CollTiles[y + CollY];
            string newRow = row.Substring(0, x);
            newRow += (char)tile;
            newRow += row.Substring(x + 1);
            CollTiles[y + CollY] = newRow;
        }
        public RiverPlan(int count)
        {
            RenderLayerPlans = new RenderLayerPlan[count];
            for (int i = 0; i < RenderLayerPlans.Length; i++)
            {
                RenderLayerPlans[i] = new RenderLayerPlan();
            }
        }
        public void SetColl(string[] tiles, int y, int kittenY)
        {
            CollTiles = tiles;
            CollY = y;
            KittenY = kittenY;
            // Length comes from the first row and limits the scan in GetDistanceToLevelEnd.
            Length = tiles[0].Length;
        }
    }
}
