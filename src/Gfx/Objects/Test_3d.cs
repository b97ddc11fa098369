/*
 * Draws a textured strip of vertices as a wavy, screen-shaped sheet that swings back and forth
 * about its vertical axis. Initialize must run first. It builds the camera matrices before the
 * effect copies them, and it builds the vertex data that Draw renders. Update advances the swing
 * each call and writes the new world matrix into the effect. Draw then renders the strip with a
 * texture, optionally using point sampling.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IxviLix.Gfx.Objects
{
    public class Test_3d
    {
        /// <summary>
        /// The loop fills vertices in left and right pairs, so this must stay even. A value of 128
        /// gives 64 rows.
        /// </summary>
        private int points = 128;

        private GraphicsDevice GraphicsDevice;
        private Matrix worldMatrix, viewMatrix, projectionMatrix;
        private float rot;
        private BasicEffect basicEffect;
        private VertexPositionColorTexture[] pointList;
        private VertexBuffer vertexBuffer;
        private short[] triangleListIndices;

        public void Initialize(GraphicsDevice GraphicsDevice)
        {
            this.GraphicsDevice = GraphicsDevice;
            InitializeTransform();
            InitializePointList();
            InitializeEffect();
            InitializeTriangleList();
        }

        private void InitializeTransform()
        {
            viewMatrix = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, -0.45f),
                new Vector3(0.0f, 0.0f, 0.0f), Vector3.Up);

            float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                GraphicsDevice.Viewport.Height;

            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio,
                0.1f, 100.0f);
        }

        private void InitializePointList()
        {
            pointList = new VertexPositionColorTexture[points];

            // These are half the width and half the height of a 480 by 270 sheet scaled down by
            // 512, so the strip spans from -w to w across.
            const float w = 240.0f / 512.0f;
            const float h = (270.0f / 2)/512.0f;
            Color color = Color.White;

            for (int i = 0; i < points; i+=2)
            {
                // v runs from 0 to 63/64 in steps of 1/64. For example, i = 2 gives v = 1/64,
                // which places that row 270/512/64 below the top.
                float v = ((float)(i / 2)) / ((float)(points/2));
                float y = (v * 270) / 512;
                // The sine term makes two full waves in depth down the sheet, with an amplitude of
                // 30/512.
                float z = (float)Math.Sin(v * (float)Math.PI * 4.0f) * (-30) / 512;
                pointList[i] = new VertexPositionColorTexture(new Vector3(-w, (h - y), z), color, new Vector2(0, v));
                pointList[i+1] = new VertexPositionColorTexture(new Vector3(w, (h - y), z), color, new Vector2(1, v));
            }

            vertexBuffer = new VertexBuffer(GraphicsDevice, VertexPositionColorTexture.VertexDeclaration, pointList.Length, BufferUsage.None);
            vertexBuffer.SetData<VertexPositionColorTexture>(pointList);
        }

        public void Update(float delta)
        {
            rot += 0.05f;

            // The angle swings between π - 0.6 and π + 0.6 radians, so the sheet stays half-turned
            // about its vertical axis.
            float rotation = (float)Math.Sin(rot) * 0.6f + (float)Math.PI;

            worldMatrix = Matrix.CreateRotationY(rotation) * Matrix.CreateScale(0.5f) *
                Matrix.CreateTranslation(0, 0, 0);
            basicEffect.World = worldMatrix;    
        }

        public void Draw(Texture2D texture, bool smooth)
        {
            basicEffect.Texture = texture;

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                if(!smooth)
                {
                    // Point clamping is only set when smooth is false. Otherwise the device keeps
                    // whatever sampler it already had.
                    GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
                }
                // With culling off, the sheet stays visible whichever side faces the camera as it
                // swings.
                GraphicsDevice.RasterizerState = RasterizerState.CullNone;
                DrawTriangleList();
            }

        }

        private void DrawTriangleList()
        {
            // A triangle strip of 128 vertices makes 126 triangles, two for each pair of adjacent
            // rows.
            GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleStrip, pointList, 0, points - 2);
        }

        /// <summary>
        /// This needs viewMatrix and projectionMatrix already built, since it copies them into the
        /// effect once.
        /// </summary>
        private void InitializeEffect()
        {
            basicEffect = new BasicEffect(GraphicsDevice);

            basicEffect.VertexColorEnabled = true;
            basicEffect.TextureEnabled = true;

            // Handle the object's world transform only.
            worldMatrix = Matrix.CreateTranslation(0, 0, 0);
            basicEffect.World = worldMatrix;

            // Set the view and projection only once.
            basicEffect.View = viewMatrix;
            basicEffect.Projection = projectionMatrix;
        }

        private void InitializeTriangleList()
        {
            triangleListIndices = new short[6];

            triangleListIndices[0] = 0;
            triangleListIndices[1] = 1;
            triangleListIndices[2] = 2;

            triangleListIndices[3] = 2;
            triangleListIndices[4] = 1;
            triangleListIndices[5] = 3;
        }

    }
}
