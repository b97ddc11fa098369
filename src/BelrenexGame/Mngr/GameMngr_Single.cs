/*
 * Runs one Game_Base in a window sized to the game's logical size times an integer scale. MngrInit
 * builds the shared Options, Init, Assets, Audio, Update and Render objects and passes them to the
 * game's Init. Each update polls every pad and then hands the elapsed seconds to the game. Each
 * render lets the game draw into render.FinalRenderTarget. It then copies that texture to the back
 * buffer, inset by ScaleDelta and jittered by ShakeSize.
 */
using System;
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
using IxviLix.BelrenexGame.Helper;

namespace IxviLix.BelrenexGame.Mngr {
	public class GameMngr_Single : GameMngr_Base {

		Game_Base belrenexGame;

		Options options;
		Init init;
		Assets assets;
		Update update;
		Render render;
		Audio audio;
		Random random;
		BloomComponent bloom;

		/// <summary>
		/// For example, a 320x180 game at scale 3 gives a 960x540 back buffer.
		/// </summary>
		public GameMngr_Single(Game_Base belrenexGame, int scale) : base(new Point(belrenexGame.Size.X * scale, belrenexGame.Size.Y * scale)) {
			this.belrenexGame = belrenexGame;
			IsMouseVisible = true;
			random = new Random();

			bloom = new BloomComponent(this);
			bloom.Settings = BloomSettings.PresetSettings[4];
			Components.Add(bloom);
		}

		protected override void MngrInit() {
			options = new Data.Options();
			init = new Init(this, GraphicsDevice, belrenexGame.Size);
			assets = new Assets(Content);
			audio = new Audio();
			update = new Update(true, true, options, audio);
			render = new Render(GraphicsDevice);
			
			belrenexGame.Init(init, assets, belrenexFile, belrenexGamers);
		}
		
		protected override void MngrUpdate(float elapsed) {
			// Pads are polled before the game's Update so the game sees this frame's input.
			foreach (Pad pad in update.Pads) {
				pad.Update();
			}

			update.Elapsed = elapsed;
			belrenexGame.Update(update);
		}

		protected override void MngrRender() {
			belrenexGame.Render(render);

			GraphicsDevice.Clear(Color.Black);
			Sprites.Begin(render.Sprites, SamplerState.PointClamp);

			Point dislocateVector = Point.Zero;
			// ShakeSize 3 gives shakeValue 6, and Next(6) minus 3 gives offsets from -3 to 2.
			// Below 0.5 shakeValue is 0, and Next(0) returns 0. ShakeSize must not be negative.
			if (ShakeSize != 0) {
				int shakeValue = (int)(ShakeSize*2);
				dislocateVector.X = random.Next(shakeValue) - shakeValue/2;
				dislocateVector.Y = random.Next(shakeValue) - shakeValue/2;
			}
			// Each ScaleDelta step trims 16 pixels from each side and 9 from top and bottom, which
			// keeps a 16:9 shape. For example, ScaleDelta 2 on 960x540 draws at (32,18) with size
			// 896x504.
			Sprites.ToXywh(render.Sprites, render.FinalRenderTarget.Texture,
					(ScaleDelta*16)+dislocateVector.X, (ScaleDelta*9)+dislocateVector.Y,
					mainRenderTargetSize.X - (ScaleDelta*32), mainRenderTargetSize.Y - (ScaleDelta*18),
					Color.White);

			Sprites.End(render.Sprites);
			// The game's Render must assign FinalRenderTarget every frame, since it is read above
			// and cleared here.
			render.FinalRenderTarget = null;
		}
	}
}
