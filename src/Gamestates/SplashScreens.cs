/*
 * Runs the publisher splash: it fades in from black, shows a logo and a random tagline, then hands
 * control to the front end. Update steps through Intro, Main and Outro in turn and works with the
 * StageCurtains owned by the StateMngr. The curtains open when the fade ends. Main waits until
 * they have fully opened before a skip press or a timeout closes them. Outro starts the front end
 * once they report closed. Init must run before activation to reset the fade and state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Menu;
using IxviLix.Utils;

namespace IxviLix.Gamestates
{
	public class SplashScreens
	{
		public bool IsActive;

		private BelrenexGame.Data.Audio audio;

		private enum States { Intro, Main, Outro }
		
		private float screenAlpha;
		private int stateTimer;

		private Texture2D tex;
		private Texture2D texLogo;
		private SpriteFont font;

		private string text;

		private string[] texts = new string[]
		{
			"Making simple things hard",
			"Reinventing the cat",
			"Likes chunky pixels",
			"Making games since 1670",
			"If it's good, it's lucky",
			"Kittens will rule the world",
			"Better than a pound store",
		};

		private States state;

		public SplashScreens(Gfx.Data gfx, Assets assets, BelrenexGame.Data.Audio audio)
		{
			this.audio = audio;

			this.IsActive = false;
			this.tex = assets.Tex("white");
			this.texLogo = assets.Tex("belrenex_logo");
			this.font = assets.Font("debug");

			// The seed is the current millisecond. Next() is never negative, so the modulo always
			// gives an index within texts.
			Random r = new System.Random(System.DateTime.Now.Millisecond);
			text = texts[r.Next() % texts.Length];
		}

		public void Init()
		{
			this.state = States.Intro;
			this.screenAlpha = 1;
		}

		public void Update(Update update, StateMngr stateMngr)
		{
			if (IsActive)
			{
				switch (state)
				{
					case States.Intro:
						{
							// With a Delta of 16.7 per update, alpha drops about 0.033 each time
							// and reaches 0 after about 30 updates.
							screenAlpha -= update.Delta * .002f;
							if (screenAlpha <= 0)
							{
								screenAlpha = 0;
								stateMngr.StageCurtains.Open();
								state = States.Main;
								stateTimer = 0;
								audio.PlaySfx("splash_applause");
							}
						}
						break;
					case States.Main:
						{
							// Counts Update calls, not time, so the 240 limit below is a number of
							// updates.
							stateTimer++;

							bool inputted = 
								update.Input.Pads[0].IsPressed(UserInput.Inputs.MenuSkip)
								|| update.Input.Pads[1].IsPressed(UserInput.Inputs.MenuSkip)
                                || update.Input.Pads[2].IsPressed(UserInput.Inputs.MenuSkip)
								|| update.Input.Pads[3].IsPressed(UserInput.Inputs.MenuSkip);

							// Nothing counts until the curtains are fully open (IsVisible false).
							// After that, MenuSkip on any of the four pads, or more than 240
							// updates, starts the close.
							if (!stateMngr.StageCurtains.IsVisible && (inputted || stateTimer > 240))
							{
								stateMngr.StageCurtains.Close();
								state = States.Outro;
							}
						}
						break;
					case States.Outro:
						{
							if (stateMngr.StageCurtains.IsClosed)
							{
								// Reopening the curtains as the front end becomes active reveals
								// it in place of the splash.
								stateMngr.StageCurtains.Open();
								stateMngr.FrontEnd.Init();
								stateMngr.FrontEnd.IsActive = true;
								IsActive = false;
							}
						}
						break;
				}
			}
		}

		public void Render(Gfx.Data gfx)
		{
			if (IsActive)
			{
				Color col = new Color(52, 200, 67);

				int y = 185;

				Spr.DoC(gfx, texLogo, 240, 120, Color.White);
				Txt.DoC(gfx, font, "Belrenex Games", 240, y, 480, col); y += 20;
				Txt.DoC(gfx, font, text, 240, y, 480, col); y += 20;
			}
		}

		public void RenderLast(Gfx.Data gfx)
		{
			if (IsActive && screenAlpha != 0)
			{
				// The overlay's alpha byte follows screenAlpha: 1 gives 255 (opaque black), and
				// 0.5 gives 127.
				Color col = new Color((byte)0, (byte)0, (byte)0, (byte)(screenAlpha * 255));
				Spr.Do(gfx, tex, 0, 0, col, 480, 270);
			}
		}
	}
}
