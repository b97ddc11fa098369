// A stand-in for BloomComponent and BloomSettings, the bloom post-process from outside the project
// that no registry serves. MonoGame here has no shader compiler, so the
// bloom is made with blend states: the finished frame is read back, its parts above the threshold
// kept (a reverse subtract), shrunk and blurred in small render targets, and laid back over it.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix
{
	public class BloomSettings
	{
		public readonly float BloomThreshold, BlurAmount, BloomIntensity, BaseIntensity;

		public BloomSettings(float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity)
		{
			BloomThreshold = bloomThreshold;
			BlurAmount = blurAmount;
			BloomIntensity = bloomIntensity;
			BaseIntensity = baseIntensity;
		}

		// Five strengths of glow, from a glow round the brightest pixels to a soft haze over most.
		public static BloomSettings[] PresetSettings =
		{
			new BloomSettings(0.3f, 4, 1, 1),
			new BloomSettings(0.1f, 3, 0.8f, 1),
			new BloomSettings(0.6f, 6, 1.5f, 1),
			new BloomSettings(0.3f, 3, 1.5f, 1),
			new BloomSettings(0.2f, 2, 0.6f, 0.9f),
		};
	}

	public class BloomComponent : DrawableGameComponent
	{
		public BloomSettings Settings;

		readonly BlendState subtract = new BlendState { ColorBlendFunction = BlendFunction.ReverseSubtract, ColorDestinationBlend = Blend.One };
		readonly BlendState add = new BlendState { ColorDestinationBlend = Blend.One };
		readonly BlendState screen = new BlendState { ColorDestinationBlend = Blend.InverseSourceColor };
		static readonly float[] weights = { 1 / 16f, 4 / 16f, 6 / 16f, 4 / 16f, 1 / 16f };

		SpriteBatch batch;
		Texture2D white, scene;
		Color[] pixels;
		RenderTarget2D[] shrinks;
		RenderTarget2D blur;

		public BloomComponent(Game game) : base(game)
		{
		}

		public override void Draw(GameTime gameTime)
		{
			GraphicsDevice dev = GraphicsDevice;
			int w = dev.PresentationParameters.BackBufferWidth, h = dev.PresentationParameters.BackBufferHeight;
			if (scene == null || scene.Width != w || scene.Height != h)
			{
				Allocate(w, h);
			}

			dev.GetBackBufferData(pixels);
			scene.SetData(pixels);

			// The frame shrunk to a quarter (linear filtering averages the middle 2x2 pixels of each
			// 4x4), dropped by the threshold, then halved again on a wide screen.
			Texture2D from = scene;
			foreach (RenderTarget2D shrunk in shrinks)
			{
				dev.SetRenderTarget(shrunk);
				Draw(from, Vector2.Zero, Color.White, BlendState.Opaque);
				if (from == scene)
				{
					Draw(white, Vector2.Zero, new Color(new Vector3(Settings.BloomThreshold)), subtract);
				}
				from = shrunk;
			}

			// Blurred across then down; the taps also lift what is left to the intensity.
			RenderTarget2D small = shrinks[shrinks.Length - 1];
			float gain = (float)Math.Sqrt(Settings.BloomIntensity / (1 - Settings.BloomThreshold));
			float step = Settings.BlurAmount * small.Width / 640f;
			Blur(small, blur, new Vector2(step, 0), gain);
			Blur(blur, small, new Vector2(0, step), gain);

			// Unless it keeps its contents, the back buffer is cleared when set again, so the frame is
			// put back (at the base intensity) and the bloom screened over it: base * (1 - bloom) + bloom.
			dev.SetRenderTarget(null);
			if (dev.PresentationParameters.RenderTargetUsage != RenderTargetUsage.PreserveContents || Settings.BaseIntensity < 1)
			{
				Draw(scene, Vector2.Zero, new Color(new Vector3(Settings.BaseIntensity)), BlendState.Opaque);
			}
			Draw(small, Vector2.Zero, Color.White, screen);
		}

		void Allocate(int w, int h)
		{
			batch = new SpriteBatch(GraphicsDevice);
			white = new Texture2D(GraphicsDevice, 1, 1);
			white.SetData(new[] { Color.White });
			scene = new Texture2D(GraphicsDevice, w, h);
			pixels = new Color[w * h];
			shrinks = new RenderTarget2D[w > 1280 ? 2 : 1];
			for (int i = 0; i < shrinks.Length; i++)
			{
				shrinks[i] = new RenderTarget2D(GraphicsDevice, w >> (i + 2), h >> (i + 2));
			}
			blur = new RenderTarget2D(GraphicsDevice, w >> (shrinks.Length + 1), h >> (shrinks.Length + 1));
		}

		void Blur(RenderTarget2D from, RenderTarget2D to, Vector2 step, float gain)
		{
			GraphicsDevice.SetRenderTarget(to);
			GraphicsDevice.Clear(Color.Black);
			for (int i = 0; i < weights.Length; i++)
			{
				Draw(from, step * (i - 2), Color.White * (weights[i] * gain), add);
			}
		}

		// Stretches the texture over the current target, moved by offset target pixels.
		void Draw(Texture2D texture, Vector2 offset, Color color, BlendState blend)
		{
			Viewport view = GraphicsDevice.Viewport;
			batch.Begin(SpriteSortMode.Immediate, blend, SamplerState.LinearClamp, null, null);
			batch.Draw(texture, offset, null, color, 0, Vector2.Zero, new Vector2((float)view.Width / texture.Width, (float)view.Height / texture.Height), SpriteEffects.None, 0);
			batch.End();
		}
	}
}
