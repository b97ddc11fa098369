/*
 * A Game subclass that sizes a windowed back buffer from the given point and adds the gamer
 * services component. It creates the file and gamer helpers, then forwards the game lifecycle to
 * three virtual hooks. LoadContent creates the SpriteBatch and then calls MngrInit. Update
 * converts elapsed time to seconds for MngrUpdate, and Draw calls MngrRender before base.Draw.
 * ShakeSize and ScaleDelta are public so the derived manager's render can read them.
 */
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxviLix.BelrenexGame.Gfx;
using IxviLix.BelrenexGame.Data.Inputs;
using IxviLix.BelrenexGame.Data;
using IxviLix.BelrenexTrc;

namespace IxviLix.BelrenexGame.Mngr {
	public class GameMngr_Base : Game {
		
		public float ShakeSize = 0;
		public int ScaleDelta;

		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;

		protected BelrenexFile belrenexFile;
		protected BelrenexGamers belrenexGamers;
		protected Point mainRenderTargetSize = Point.Zero;

		public GameMngr_Base(Point size) {

			this.Components.Add(new GamerServicesComponent(this));

			// This must be set before SetMainBufferData, because its windowed branch reads this
			// size for the back buffer.
			mainRenderTargetSize = size;
			graphics = new GraphicsDeviceManager(this);
			// The constructor always starts windowed, so the back buffer matches
			// mainRenderTargetSize exactly.
			SetMainBufferData(graphics,false);
			Content.RootDirectory = "Content";

			belrenexFile = new BelrenexFile(this);
			belrenexGamers = new BelrenexGamers();

			ScaleDelta = 0;
		}

		private void SetMainBufferData(GraphicsDeviceManager graphics,bool isFullScreen) {
			if(isFullScreen) {
				// Full screen takes the default adapter's current display mode, ignoring
				// mainRenderTargetSize.
				graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
				graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
			}else{
				graphics.PreferredBackBufferWidth = mainRenderTargetSize.X;
				graphics.PreferredBackBufferHeight = mainRenderTargetSize.Y;
			}
			graphics.IsFullScreen = isFullScreen;
			graphics.SynchronizeWithVerticalRetrace = true;

		}


		protected override void Initialize() {
			base.Initialize();
		}

		protected override void LoadContent() {
			spriteBatch = new SpriteBatch(GraphicsDevice);
			// MngrInit runs only once GraphicsDevice and the SpriteBatch exist, so overrides can
			// create GPU resources there.
			MngrInit();
		}

		protected override void UnloadContent() {}

		protected override void Update(GameTime gameTime) {
			// Ticks are 100 ns, so dividing by TicksPerSecond gives seconds. A 60 Hz frame gives
			// about 0.0167.
			MngrUpdate((gameTime.ElapsedGameTime.Ticks / (float)System.TimeSpan.TicksPerSecond)); 
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime) {
			MngrRender();
			// base.Draw draws the registered drawable components after MngrRender has drawn the
			// game frame.
			base.Draw(gameTime);
		}

		protected virtual void MngrInit() {}
		protected virtual void MngrUpdate(float elapsed) {}
		protected virtual void MngrRender() {}
	}
}
