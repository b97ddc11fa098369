/*
 * Shows a character portrait with a speech bubble and text. SetContent loads the portrait, builds
 * an AnimatedPic with its entry and exit positions, and lays out the text window. Open then runs a
 * staged reveal and Close runs it in reverse. In Opening, Update waits for the portrait to be on
 * screen, slides and fades in the bubble, then fades in the text. In Closing it fades the text,
 * slides the bubble out, hides the portrait, and finishes once the portrait has left the screen.
 * While Open, the button prompt's alpha is recalculated each update from the time spent open.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Utils;

namespace IxviLix.Menu
{
	public class CharacterMessage
	{
		private Assets assets;
		private BelrenexGame.Data.Audio audio;
		private SpriteFont spriteFont;

		private enum States { Uninitialised, Opening, Open, Closing, Closed }
		private States state;
		private int substate;
		private int stateTimer;
		private int bubbleAlpha;
		private int bubbleX;
		private int textAlpha;
		private int bubbleClosedX;
		private int bubbleTargetWidth;
		private int bubbleSpeed;
		private int bubbleAlphaSpeed;
		private int textAlphaSpeed;
		private int buttonAlpha;
		private string text;

		public bool IsFullyOpen { get { return State == States.Open; } }
		public bool IsClosed { get { return State == States.Closed || State == States.Uninitialised; } }

		/// <summary>
		/// Assigning a state also resets substate and stateTimer. Each state's stages therefore
		/// start at 0, and the timer counts updates since the change.
		/// </summary>
		private States State
		{
			get { return state; }
			set
			{
				state = value;
				substate = 0;
				stateTimer = 0;
			}
		}

		private Texture2D[] bubbleTex = new Texture2D[3];
		private Texture2D tex;

		private Vector2 position;
		private TextWindow textWindow;

		private AnimatedPic animChar;

		public CharacterMessage(Gfx.Data gfx, Assets assets, BelrenexGame.Data.Audio audio)
		{
			this.assets = assets;
			this.audio = audio;
			this.spriteFont = assets.Font("debug");

			this.position = new Vector2(20f, 204);

			this.bubbleTex[0] = assets.Tex("menus/speechbubble_01_l");
			this.bubbleTex[1] = assets.Tex("menus/speechbubble_01_m");
			this.bubbleTex[2] = assets.Tex("menus/speechbubble_01_r");

			bubbleSpeed = 40;
			bubbleAlphaSpeed = 50;
			textAlphaSpeed = 30;
			bubbleClosedX = 410;
			bubbleTargetWidth = 398;

			this.textWindow = new TextWindow(assets);
		}

		public void Init()
		{
			// Uninitialised counts as closed for IsClosed, Update and Render. SetContent must run
			// before Open, because Open and Update use the animChar it creates.
			this.State = States.Uninitialised;
			this.text = null;
			this.tex = null;
			this.bubbleAlpha = 0;
			this.bubbleX = bubbleClosedX;
			this.textAlpha = 0;
		}

		public void SetContent(string text, string texName)
		{
			if (this.State == States.Uninitialised)
			{
				this.State = States.Closed;
			}

			this.tex = assets.Tex(texName);
			int h = tex.Height;
			// The portrait's right edge sits at x 450 and its bottom at the 270-pixel screen
			// bottom. For example, a 100x120 texture lands at (350, 150).
			Vector2 onPos = new Vector2(450 - tex.Width, 270 - h);

			// The entry point is 30 pixels right of the on-screen spot and one texture height
			// lower, so the bottom of the screen hides it. The "up" point adds a zero offset and
			// so equals it. The exit point is 600 left and 200 down.
			Vector2 texPointPreShowIdle = new Vector2(onPos.X + 30, onPos.Y + h);
			Vector2 texPointPreShowUp = texPointPreShowIdle + new Vector2(0, 0);

			Vector2 texPointPreHide = onPos + new Vector2(-600, 200);


			this.animChar = new AnimatedPic(tex, texPointPreShowUp, texPointPreShowIdle, onPos, texPointPreHide);

			this.bubbleAlpha = 0;
			// The bubble starts at 280 here rather than the closed position of 410. At 40 pixels
			// per update it reaches its stop at 10 in 7 updates.
			this.bubbleX = 280;
			this.textAlpha = 0;
			buttonAlpha = 0;

			int xOffset = 24;
			int yOffset = -9;
			// The text area is 350x200 at (42, 195): x is 20 + 24 - 2 and y is 204 - 9. It uses
			// the same layout as UpdateContent.
			this.textWindow.Set(text, this.spriteFont, new Rectangle((int)this.position.X + xOffset - 2, (int)this.position.Y + yOffset, 350, 200), TextWindow.Justification.Centre);

		}

		/// <summary>
		/// Replaces only the text, keeping the portrait, the bubble and the current state.
		/// </summary>
		public void UpdateContent(string text)
		{
			int xOffset = 24;
			int yOffset = -9;
			this.text = text;
			this.textWindow.Set(this.text, this.spriteFont, new Rectangle((int)this.position.X + xOffset - 2, (int)this.position.Y + yOffset, 350, 200), TextWindow.Justification.Centre);

			audio.PlaySfx("char_next");
		}

		public void Open()
		{
			this.animChar.Show();
			this.State = States.Opening;

			audio.PlaySfx("char_in");
		}

		public void Close()
		{
			audio.PlaySfx("char_out");
			this.State = States.Closing;
		}

		public void Update(Update update)
		{
			// The timer keeps counting even while closed.
			stateTimer++;

			if (this.State == States.Closed || State == States.Uninitialised)
			{
				return;
			}

			// The portrait animation advances only while the message is visible.
			animChar.Update(update, 1);

			switch (this.State)
			{
				case States.Opening:
					{
						if (this.substate == 0)
						{
							if (animChar.IsFullyOnScreen)
							{
								this.substate = 1;
							}
						}
						else if (this.substate == 1)
						{
							// Bubble alpha grows by 50 per update with no clamp. After 7 updates
							// it reaches 350, and Render caps it to 255.
							this.bubbleAlpha += bubbleAlphaSpeed;
							this.bubbleX -= bubbleSpeed;
							if (this.bubbleX <= 10)
							{
								this.bubbleX = 10;
								this.substate = 2;
							}
						}
						else if (this.substate == 2)
						{
							this.textAlpha += textAlphaSpeed;
							// At 30 per update, text alpha passes 255 on the ninth update (270).
							// It is clamped there, and then the state becomes Open.
							if (this.textAlpha > 255)
							{
								this.textAlpha = 255;
								this.State = States.Open;
							}
						}
					}
					break;
				case States.Open:
					{
						buttonAlpha = Lerp.RampUpDown(stateTimer, 255, 8, 64);
					}
					break;
				case States.Closing:
					{
						// The prompt disappears at once when closing starts.
						buttonAlpha = 0;

						if (this.substate == 0)
						{
							textAlpha -= textAlphaSpeed;
							if (textAlpha <= 0)
							{
								textAlpha = 0;
								this.substate = 1;
							}
						}
						else if (this.substate == 1)
						{
							this.bubbleAlpha -= bubbleAlphaSpeed;
							if (bubbleAlpha < 0)
							{
								bubbleAlpha = 0;
							}
							this.bubbleX += bubbleSpeed;
							// The bubble moves right 40 per update until it reaches 410. Only then
							// is the portrait told to hide.
							if (this.bubbleX >= bubbleClosedX)
							{
								this.bubbleX = bubbleClosedX;
								animChar.Hide();
								this.substate = 2;
							}
						}
						else if (this.substate == 2)
						{
							// Closed is reached only after the portrait has fully left the screen.
							if (!animChar.IsOnScreen)
							{
								this.State = States.Closed;
							}

						}
					}
					break;
			}
		}

		public void Render(Gfx.Data gfx)
		{
			if (this.State == States.Closed || this.State == States.Uninitialised)
			{
				return;
			}

			// Caps bubble alpha at 255, since Opening can push it higher.
			byte alpha = (byte)((bubbleAlpha > 255) ? 255 : bubbleAlpha);

			Color col = new Color((byte)255, (byte)255, (byte)255, alpha);

			animChar.Render(gfx);

			int xOffset = 24;
			int yOffset = -9;
			gfx.CurrentSprites.Batch.Draw(bubbleTex[0], new Vector2(bubbleX + xOffset, 196 + yOffset), col);
			// The middle piece stretches to fill the space from the sliding left cap up to the
			// fixed right cap. Its right end, 398 minus the right cap's width plus 24, is exactly
			// where the right cap is drawn. Only the left cap and the middle piece move.
			gfx.CurrentSprites.Batch.Draw(bubbleTex[1],
				new Rectangle(
					bubbleX + bubbleTex[0].Width + xOffset, 196 + yOffset, 
					bubbleTargetWidth - bubbleX - bubbleTex[0].Width - bubbleTex[2].Width, bubbleTex[1].Height),
				col);
			gfx.CurrentSprites.Batch.Draw(bubbleTex[2], new Vector2(bubbleTargetWidth - bubbleTex[2].Width + xOffset, 196 + yOffset), col);

			// The text is drawn in black with the current text alpha.
			textWindow.Render(gfx, new Color((byte)0, (byte)0, (byte)0, (byte)textAlpha));

			// The prompt is drawn at (404, 215) with the pulsing buttonAlpha, which is 0 in every
			// state except Open.
			Spr.Do(gfx, assets.Tex("icon/button_a"), 380 + xOffset, 210 + 14 + yOffset, new Color((byte)255, (byte)255, (byte)255, (byte)buttonAlpha));
		}
	}
}
