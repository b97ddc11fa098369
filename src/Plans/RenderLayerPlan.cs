/*
 * Holds a jagged tile grid and the row range to draw. GetTileRect maps a tile index to its 16x16
 * source rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Plans
{
	public class RenderLayerPlan
	{
		public byte[][] Tiles;
		public Point size;
		public int StartY;
		public int EndY;

		public void Set(byte[][] tiles)
		{
			Tiles = tiles;
			// Width comes from row 0, so the grid must have at least one row.
			size = new Point(tiles[0].Length, tiles.Length);
			StartY = 0;
			EndY = tiles.Length;
		}

		public void Set(byte[][] tiles, int startY, int endY)
		{
			Tiles = tiles;
			size = new Point(tiles[0].Length, tiles.Length);
			StartY = startY;
			// endY is given inclusive and stored exclusive.
			EndY = endY + 1;
		}

		public static Rectangle GetTileRect(Texture2D tex, int idx)
		{
			// Indexes start at 1. With a 64-px-wide texture there are 4 tiles per row, so idx 6
			// becomes 5 and gives (16, 16).
			int tpr = tex.Width / 16;
			idx--;
			return new Rectangle(idx % tpr * 16, idx / tpr * 16, 16, 16);
		}
	}
}
