/*
 * Draws a textured half-cylinder backdrop that sways left and right. Initialize must run first: it
 * sets a fixed camera and builds a 180-degree arc of bottom and top vertex pairs. It also creates
 * a BasicEffect with texture and vertex colour enabled. Update advances a sine sway and rebuilds
 * the world matrix. Draw binds the given texture and renders the vertex array as one triangle
 * strip with culling off.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace IxviLix.Gfx.Objects {
	public class Bg_Cylinder {
		private GraphicsDevice GraphicsDevice;

		private Matrix worldMatrix;
		private Matrix viewMatrix;
		private Matrix projectionMatrix;

		private int points;
		/// <summary>
		/// 18 segments give 19 vertex columns, so 38 vertices and 36 strip triangles.
		/// </summary>
		private int segments = 18;

		private float rot;

		private BasicEffect basicEffect;

		VertexPositionColorTexture[] pointList;
		VertexBuffer vertexBuffer;

		private short[] triangleListIndices;

		public void Initialize(GraphicsDevice GraphicsDevice) {
			this.GraphicsDevice = GraphicsDevice;
			points = (segments + 1) * 2;
			
			// InitializeEffect copies viewMatrix and projectionMatrix, so InitializeTransform must
			// run before it. The projection aspect comes from the current viewport.
			InitializeTransform();
			InitializePointList();
			InitializeEffect();
			InitializeTriangleList();

			basicEffect.World = worldMatrix;
		}

		private void InitializeTransform() {
			viewMatrix = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, -0.45f),
																new Vector3(0.0f, 0.0f, 0.0f), Vector3.Up);
			projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
																GraphicsDevice.Viewport.Width /
																(float)GraphicsDevice.Viewport.Height,
																0.1f, 100.0f);
		}

		private void InitializePointList() {
			pointList = new VertexPositionColorTexture[points];
			Color C = new Color(255, 255, 255, 255);
			float r = 10f;
			// The arc's length is pi * 10, so a height of that length times 270/480 gives the
			// texture a 480:270 shape. Half of that, about 8.84, goes above and below zero.
			float vRange = ((float)System.Math.PI * r / 480) * 270 * 0.5f;

			for (int i = 0; i <= segments; i++) {
				// The angle runs from -90 to 90 degrees in 10-degree steps, so x sweeps from -10
				// to 10 while z peaks at 10 in the middle.
				float a = MathHelper.ToRadians((180 * i / segments) - 90);
				float x = (float)System.Math.Sin(a) * r;
				float z = (float)System.Math.Cos(a) * r;
				float u = 1f * i / segments;

				// Even indices are bottom vertices and odd indices top ones, so the strip zigzags
				// across the arc. U runs from 1 at the left to 0 at the right.
				pointList[i * 2] = new VertexPositionColorTexture(new Vector3(x, -vRange, z), C, new Vector2(1f - u, 1f));
				pointList[i * 2 + 1] = new VertexPositionColorTexture(new Vector3(x, +vRange, z), C, new Vector2(1f - u, 0f));
			}
			vertexBuffer = new VertexBuffer(GraphicsDevice, VertexPositionColorTexture.VertexDeclaration, pointList.Length,
																		BufferUsage.None);
			vertexBuffer.SetData<VertexPositionColorTexture>(pointList);
		}

		public void Update(float delta) {
			rot += 0.05f;
			// rot grows 0.05 per call regardless of delta. The yaw therefore swings between pi-0.6
			// and pi+0.6 radians, one full sway about every 126 calls.
			float an = ((float)System.Math.Sin(rot) * 0.6f) + (float)System.Math.PI;
			// The zero translation replaces the z offset of 10.5 set in InitializeEffect.
			worldMatrix = Matrix.CreateRotationY(an) * Matrix.CreateScale(0.5f) * Matrix.CreateTranslation(0.0f,0f,0f);
			basicEffect.World = worldMatrix;
		}

		public void Draw(Texture2D texture, bool smooth) {
			basicEffect.Texture = texture;

			foreach (EffectPass effectPass in basicEffect.CurrentTechnique.Passes) {
				effectPass.Apply();

				// When smooth is true, sampler state 0 keeps whatever it already had.
				if (!smooth) {
					GraphicsDevice.SamplerStates[0] = SamplerState.PointClamp;
				}

				// With culling off, the strip shows from either side whatever its winding.
				GraphicsDevice.RasterizerState = RasterizerState.CullNone;
				DrawTriangleList();
			}
		}

		private void DrawTriangleList() {
			// A strip of 38 vertices gives 36 triangles.
			GraphicsDevice.DrawUserPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleStrip, pointList, 0, points - 2);
		}

		private void InitializeEffect() {
			basicEffect = new BasicEffect(GraphicsDevice);
			basicEffect.VertexColorEnabled = true;
			basicEffect.TextureEnabled = true;
			worldMatrix = Matrix.CreateTranslation(0.0f, 0.0f, 10.5f);
			basicEffect.World = worldMatrix;
			basicEffect.View = viewMatrix;
			basicEffect.Projection = projectionMatrix;
		}

		private void InitializeTriangleList() {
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
