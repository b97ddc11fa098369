/*
 * Batches 2D textured, coloured triangles and draws them grouped in texture runs. Between Begin
 * and End, SetTex opens a new run whenever the texture differs from the previous run's. AddTri
 * appends triangles to the shared vertex array and counts them on the current run. End draws each
 * run with its own effect and then empties the batch; texMax caps the number of runs per batch and
 * triMax the number of triangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vertex = global::IxviLix.Gfx.Vertex;

namespace IxviLix.Gfx.Mesh
{
    public class PosTexCol2d
    {
        private Data gfx;
        private VertexDeclaration vertexDeclaration;
        private Vertex.PosTexCol2d[] Vertices;
        private int texCount;
        private int triCount;
        private bool hasBegun;
        private TextureTracker[] trackers;

        /// <summary>
        /// Each tracker holds its own BasicEffect, so every texture run in a batch keeps its
        /// texture until End.
        /// </summary>
        public PosTexCol2d(Data gfx, int texMax, int triMax)
        {
            this.gfx = gfx;
            trackers = new TextureTracker[texMax];
            for (int idx = 0; idx < texMax; idx++)
            {
                trackers[idx] = new TextureTracker(gfx);
            }
            vertexDeclaration = new VertexDeclaration(Vertex.PosTexCol2d.VertexElements);
            Vertices = new Vertex.PosTexCol2d[triMax * 3];
            texCount = 0;
            triCount = 0;
            hasBegun = false;
        }

        public void Begin()
        {
            hasBegun = true;
        }

        public void End()
        {
            if (triCount > 0)
            {
                // Culling is off, so triangle winding does not matter.
                gfx.Dev.RasterizerState = RasterizerState.CullNone;

                for (int t = 0; t < texCount; t++)
                {
                    foreach (var pass in trackers[t].BasicEffect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        gfx.Dev.DrawUserPrimitives<Vertex.PosTexCol2d>(PrimitiveType.TriangleList, Vertices, trackers[t].TriStart * 3, trackers[t].TriCount, vertexDeclaration);
                    }
                }
                // The counters are reset only when at least one triangle was added.
                triCount = 0;
                texCount = 0;
            }
            hasBegun = false;
        }

        public void SetTex(Texture2D tex)
        {
            if (texCount == 0)
            {
                trackers[0].TriStart = triCount;
                trackers[0].TriCount = 0;
                trackers[0].BasicEffect.Texture = tex;
                texCount = 1;
            }
            else
            {
                // Only a change from the last run's texture opens a new run, so textures A, B, A
                // use three trackers.
                if (tex != trackers[texCount - 1].BasicEffect.Texture)
                {
                    trackers[texCount].TriStart = triCount;
                    trackers[texCount].TriCount = 0;
                    trackers[texCount].BasicEffect.Texture = tex;
                    texCount++;
                }
            }
        }

        public void AddTri(Vertex.PosTexCol2d v1, Vertex.PosTexCol2d v2, Vertex.PosTexCol2d v3)
        {
            int vIdx = triCount * 3;
            Vertices[vIdx + 0] = v1;
            Vertices[vIdx + 1] = v2;
            Vertices[vIdx + 2] = v3;
            trackers[texCount - 1].TriCount++;
            triCount++;
        }

        /// <summary>
        /// Builds a triangle from the previous triangle's third and second vertices, in that order,
        /// plus the new vertex. A run must already be open through SetTex.
        /// </summary>
        public void AddTri(Vertex.PosTexCol2d v1)
        {
            int vIdx = triCount * 3;
            Vertices[vIdx + 0] = Vertices[vIdx - 1];
            Vertices[vIdx + 1] = Vertices[vIdx - 2];
            Vertices[vIdx + 2] = v1;
            trackers[texCount - 1].TriCount++;
            triCount++;
        }

        public void AddSprite(Point point, Color color, Texture2D tex)
        {
            Rectangle rect = new Rectangle(point.X, point.Y, tex.Width, tex.Height);
            AddRect(rect, color, tex);
        }

        public void AddRect(Rectangle rect, Color color, Texture2D tex)
        {
            SetTex(tex);
            // Texture coordinates span 0 to 1, so the whole texture is stretched over rect.
            // AddSprite passes the texture's own size, which draws it 1:1.
            var v1 = new Vertex.PosTexCol2d(new Vector3(rect.X, rect.Y, 0), color, new Vector2(0, 0));
            var v2 = new Vertex.PosTexCol2d(new Vector3(rect.X + rect.Width, rect.Y, 0), color, new Vector2(1, 0));
            var v3 = new Vertex.PosTexCol2d(new Vector3(rect.X, rect.Y + rect.Height, 0), color, new Vector2(0, 1));
            var v4 = new Vertex.PosTexCol2d(new Vector3(rect.X + rect.Width, rect.Y + rect.Height, 0), color, new Vector2(1, 1));
            // The first triangle is top-left, top-right, bottom-left; the second is bottom-left,
            // top-right, bottom-right; together they cover the quad.
            AddTri(v1, v2, v3);
            AddTri(v4);
        }
    }
}
