using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx.Mesh /// contains temp mesh data, does NOT contain a texture id - to enable switching textures easily
{
    /// <summary>
    /// Per-batch triangle range plus its own effect; the texture is assigned later, per draw.
    /// </summary>
    public struct TextureTracker
    {
        public int TriStart;
        public int TriCount;
        public BasicEffect BasicEffect;

        public TextureTracker(Data gfx)
        {
            BasicEffect = new BasicEffect(gfx.Dev);
            // Maps a 480x270 pixel space with y down to clip space: (0,0) becomes (-1,1) and
            // (480,270) becomes (1,-1).
            BasicEffect.Projection = Matrix.CreateTranslation(-240, -135, 0) * Matrix.CreateScale(1.0f / 240.0f, -1.0f / 135.0f, 1.0f);
            BasicEffect.World = Matrix.Identity;
            BasicEffect.View = Matrix.Identity;
            // Vertex colours tint the texture, so they must stay enabled.
            BasicEffect.VertexColorEnabled = true; // yes we use this!
            BasicEffect.Alpha = 1.0f;
            BasicEffect.AmbientLightColor = Vector3.One;
            BasicEffect.TextureEnabled = true;
            BasicEffect.Texture = null;

            TriStart = 0;
            TriCount = 0;
        }
    }
}
