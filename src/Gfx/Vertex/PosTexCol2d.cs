/*
 * A vertex layout of position, packed colour and texture coordinate, with a declaration table
 * matching its field order.
 */
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx.Vertex {
	public struct PosTexCol2d {
		
		public Microsoft.Xna.Framework.Vector3 Pos;
		public Microsoft.Xna.Framework.Color Color;
		public Microsoft.Xna.Framework.Vector2 Uv;

		public PosTexCol2d(Microsoft.Xna.Framework.Vector3 pos, Microsoft.Xna.Framework.Color color, Microsoft.Xna.Framework.Vector2 uv) {
			Pos = pos;
			Color = color;
			Uv = uv;
		}

		/// <summary>
		/// The byte offsets follow the field sizes: a 12-byte Vector3 at 0, a 4-byte Color at 12,
		/// and an 8-byte Vector2 at 16.
		/// </summary>
		public static VertexElement[] VertexElements = new VertexElement[]
		{
			new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
			new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
			new VertexElement(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
		};

		/// <summary>
		/// 24 bytes is 12 + 4 + 8. It must change with the fields and offsets above.
		/// </summary>
		public static int SizeInBytes = 6 * 4;

	}
}
