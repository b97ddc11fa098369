using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IxviLix.Gfx;
using IxviLix.Gfx.Objects;
using IxviLix.Data;
using IxviLix.Utils;
using Audio = IxviLix.BelrenexGame.Data.Audio;
using Storage = EasyStorage;

namespace IxviLix.Engine
{
	/// <summary>
	/// This is the main type for your game.
	/// </summary>
	public class BaseApp : Game
	{
		protected GraphicsDeviceManager graphics;
		protected Gfx.Data gfx;
		private Assets assets;
		protected TargetMain targetMain;
		protected Target target;
		protected Options options;
		public float rot = 0f;
		public Audio Audio;
		protected InputMngr input = new InputMngr();
		// Set by the "-editor" switch: PlayingGame then runs the level editor.
		public static bool IsEditor;

		private Test_3d test;
		BloomComponent bloom;

		public BaseApp(string[] args)
		{
			bool fullscreen = args.Contains("-f");
			IsEditor = args.Contains("-editor");

			graphics = new GraphicsDeviceManager(this);
			graphics.PreparingDeviceSettings += onPreparingGraphicsDevice;
			SetMainBufferData(graphics, fullscreen);

	        Content.RootDirectory = "Content";
			this.bloom = new BloomComponent(this);

			this.bloom.Settings = BloomSettings.PresetSettings[0];

			Components.Add(bloom);

			Audio = new Audio();
		}

		void onPreparingGraphicsDevice(object sender, PreparingDeviceSettingsEventArgs e)
		{
			// The back buffer keeps the finished frame for the chameleon pass drawn over it.
			e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;
		}

		protected virtual void SetMainBufferData(GraphicsDeviceManager graphics, bool isFullScreen)
		{
			graphics.PreferredBackBufferWidth = 640;
			graphics.PreferredBackBufferHeight = 480;
			graphics.IsFullScreen = isFullScreen;
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			gfx = new Gfx.Data(GraphicsDevice, Content);
			assets = new Assets(Content);

			assets.LoadFont("debug", "fonts/debug_large");
			assets.LoadFont("debug3", "fonts/debug_small");
			assets.Font("debug").LineSpacing += 4;
			assets.Font("debug3").Spacing = -1f;

			targetMain = new TargetMain(gfx, true);
			options = new Options(assets, Audio, this);

			LoadContent(gfx, assets);

			// A subclass may create its own target in LoadContent; otherwise the default is an 80
			// by 60 image.
			if (target == null)
			{
				target = new Target(gfx, 80, 60, true);
			}

			test = new Test_3d();
			test.Initialize(gfx.Dev);

			chameleonColour = new Color();
			texWhite = assets.Tex("white");
		}

		protected virtual void LoadContent(Gfx.Data gfx, Assets assets)
		{
		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			input.Update();

			// While the Guide overlay is shown, game logic and the 3D view stay paused, but input,
			// bloom visibility and audio still update.
			if (!Guide.IsVisible)
			{
				UpdateGame(gameTime);
				test.Update(0.0f);
			}

			bloom.Visible = options.Bools["cheat1"];
			Audio.Update();

			base.Update(gameTime);
		}

		protected virtual void UpdateGame(GameTime gameTime)
		{
			// Hue steps by one degree each update and wraps at 360, so a full rainbow cycle takes
			// 360 updates.
			chameleonHue = (chameleonHue + 1) % 360;
			chameleonColour = Hsv.ToRgb(chameleonHue, 0.8f, 1f);
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			DrawScene(gameTime);
			// The order matters: the tint has to multiply the already scaled frame, so it runs
			// after FinaliseScene.
			FinaliseScene();
			if (options.Bools["cheat5"])
			{
				AddChameleonEffect();
			}
			base.Draw(gameTime);
		}

		protected virtual void DrawScene(GameTime gameTime)
		{
			target.SetAsRenderTarget(true);
			GraphicsDevice.Clear(Color.DarkOliveGreen);
			target.SetAsRenderTarget(false);        
		}

		private void FinaliseScene()
		{
			targetMain.SetAsRenderTarget(true);
			targetMain.Sprites.Use(true);

			GraphicsDevice.Clear(Color.Black);

			// Point filtering keeps scaled pixels hard-edged; without it the scaled image is
			// filtered by the sampler's current state.
			if (!options.Bools["smooth_pixels"])
			{
				targetMain.Sprites.Sampler = SamplerState.PointClamp;
			}

			// The 3D view draws the small image itself and skips the 2D scaling below.
			if (options.Bools["cheat3"])
			{
				targetMain.Sprites.Use(false);

				test.Draw(target.Texture, options.Bools["smooth_pixels"]);

				targetMain.SetAsRenderTarget(false);
				return;
			}

			// Plain alpha blending for the scaled image; the tint pass later changes these states,
			// so they are set again each frame.
			targetMain.Sprites.Blend = BlendState.NonPremultiplied;

			if (targetMain.Rectangle.Equals(target.Rectangle))
			{
				// If the sizes match, the image is copied one to one with no scaling.
				targetMain.Sprites.Batch.Draw(target.Texture, target.Rectangle, Color.White);
			}
			else if (targetMain.Rectangle.Contains(target.Rectangle))
			{
				Rectangle drawRect;

				if (options.Ints["stretch_image"] == 0)
				{
					// Letterbox mode: one uniform factor, the smaller of the two axis ratios, so
					// the image fits both ways without distortion. At 640x480 from 80x60 both
					// ratios are 8, giving a 640x480 rectangle.
					float scale = (float)targetMain.Rectangle.Width / target.Rectangle.Width;

					float scaleY = (float)targetMain.Rectangle.Height / target.Rectangle.Height;
					if (scaleY < scale)
					{
						scale = scaleY;
					}

					// X and Y are the screen centre, not a corner; the sprite origin below is the
					// image centre, so the image is drawn centred.
					drawRect = new Rectangle(targetMain.Rectangle.Width / 2, targetMain.Rectangle.Height / 2,
											 (int)(target.Rectangle.Width * scale), (int)(target.Rectangle.Height * scale));
				}
				else if (options.Ints["stretch_image"] == 2)
				{
					int scale;

					// Counts up until the next whole multiple would no longer fit, so the
					// decrement below leaves the largest integer scale that fits. At 640x480 from
					// 80x60 the loop stops at 9 and the scale becomes 8.
					for(scale = 1; (target.Rectangle.Width*scale <= targetMain.Rectangle.Width && target.Rectangle.Height*scale <= targetMain.Rectangle.Height); scale++)
					{
					}
					
					// The scale is at least 1 here, because this branch only runs when the screen
					// contains the small image.
					scale--;

					drawRect = new Rectangle(targetMain.Rectangle.Width / 2, targetMain.Rectangle.Height / 2,
											 target.Rectangle.Width * scale, target.Rectangle.Height * scale);
				}
				else
				{
					// Any other stretch value draws the image at its native size, centred.
					drawRect = new Rectangle(targetMain.Rectangle.Width / 2, targetMain.Rectangle.Height / 2, 
											 target.Rectangle.Width, target.Rectangle.Height);
				}

				if (drawRect.X != 0 && drawRect.Y != 0)//ensure that the black rectangles are drawn on top always.
				{
					GraphicsDevice.Clear(Color.Black);
				}

				// The origin is in source texture pixels, so the centre of the 80x60 image lands
				// on drawRect's X and Y, and rot turns it about that point.
				targetMain.Sprites.Batch.Draw(target.Texture, drawRect, null, Color.White, rot, new Vector2(target.Rectangle.Width*0.5f, target.Rectangle.Height*0.5f), SpriteEffects.None, 0);
			}
			else
			{
				// If the screen cannot contain the small image, it is stretched over the whole
				// screen and may be distorted.
				GraphicsDevice.Clear(Color.Black);
				targetMain.Sprites.Batch.Draw(target.Texture, targetMain.Rectangle, Color.White);
			}
			targetMain.Sprites.Use(false);
			targetMain.SetAsRenderTarget(false);
		}

		private Color chameleonColour;
		private int chameleonHue;
		private readonly BlendState multiply = new BlendState { ColorSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.Zero };

		/// <summary>
		/// Tints the whole screen with the current rainbow colour.
		/// </summary>
		private void AddChameleonEffect()
		{
			targetMain.SetAsRenderTarget(true);

			targetMain.Sprites.Use(true);
			// Source times destination colour, with the destination factor at zero, multiplies
			// every screen pixel by the tint colour.
			targetMain.Sprites.Blend = multiply;

			targetMain.Sprites.Batch.Draw(texWhite, targetMain.Rectangle, chameleonColour);
			targetMain.Sprites.Use(false);

			targetMain.SetAsRenderTarget(false);
		}

		private Texture2D texWhite;
	}
}
