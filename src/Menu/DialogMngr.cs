/*
 * Keeps named dialogs and shows one at a time: the current dialog is drawn into a 480x280
 * off-screen target, and that texture is then drawn to the screen, rotating in or out during
 * transitions. OpenMenu only records the next dialog. Each Update advances a state machine that
 * closes the current dialog, plays the closing effect, then opens the next one with the opening
 * effect. Update reads currentDialog straight away, so a menu must be requested before the first
 * Update. RenderEarly fills the target and Render draws it. A cat and three kitten pictures slide
 * on and off through AnimsShow and AnimsHide, beneath or above the dialog.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Utils;
using Audio = IxviLix.BelrenexGame.Data.Audio;
using IxviLix.BelrenexTrc;
using IxviLix.Gameplay;

namespace IxviLix.Menu
{
	public class DialogMngr
	{
		/// <summary>
		/// One transition runs through these states in order and wraps from DialogClosingEffect
		/// back to DialogClosed.
		/// </summary>
		private enum States
		{
			DialogClosed,
			DialogOpeningEffect,
			DialogOpening,
			DialogOpen,
			DialogClosing,
			DialogClosingEffect
		}

		private enum AnimStates
		{
			Off,
			ComingOn,
			On,
			ComingOff
		}

		public Point ScreenSize;

		public Dictionary<string, DialogBase> Dialogs = new Dictionary<string, DialogBase>();

		public TextWindow TextWindow;

		public Audio Audio;

		Target target;
		/// <summary>
		/// Color is blended by source alpha, but alpha is added with One, so the target builds up
		/// coverage correctly when it is drawn later.
		/// </summary>
		readonly BlendState separateAlpha = new BlendState { ColorSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.InverseSourceAlpha,
			AlphaSourceBlend = Blend.One, AlphaDestinationBlend = Blend.InverseSourceAlpha };
		DialogBase currentDialog;
		DialogBase nextDialog;
		bool nextDialogIsForwards;
		States state;
		int effectTimer;
		/// <summary>
		/// The effect length is counted in Update calls, so a transition takes 15 updates each way.
		/// </summary>
		int effectMax;
		AnimatedPic animCat;
		AnimatedPic[] animKittens = new AnimatedPic[3];
		AnimStates animState;
		float animTimer;
		bool resetNextDialog;
		Assets assets;
		int animsToShow;
		bool renderAnimsEarly;
		float kittenBob = 0;

		public DialogMngr(Gfx.Data gfx, Assets assets, Audio audio)
		{
			this.assets = assets;
			this.Audio = audio;
			target = new Target(gfx, 480, 280, false);
			state = States.DialogClosed;
			this.TextWindow = new TextWindow(assets);
			effectTimer = 0;
			effectMax = 15;
			ScreenSize = new Point(gfx.Pp.BackBufferWidth, gfx.Pp.BackBufferHeight);
			InitAnims(gfx, assets);
		}

		public void AnimsShow(int animsToShow, bool renderAnimsEarly)
		{
			this.animsToShow = animsToShow;
			this.renderAnimsEarly = renderAnimsEarly;
			animState = AnimStates.ComingOn;
		}

		public void AnimsHide()
		{
			animState = AnimStates.ComingOff;
		}

		public void RequestLevelToPlay(Level level)
		{

		}

		public void AddDialog(DialogBase dialog)
		{
			Dialogs[dialog.Name] = dialog;
		}

		public void OpenMenu(string name, bool isForwards)
		{
			// The dictionary indexer throws on an unknown name. The switch happens in later
			// Updates.
			nextDialog = Dialogs[name];
			nextDialogIsForwards = isForwards;
			// Only forward navigation resets the dialog, so going back returns to it as it was
			// left.
			resetNextDialog = isForwards;
		}

		public void OpenMenuInstantly(string name)
		{
			if (currentDialog != null) {
				currentDialog.Close(true);
			}

			currentDialog = Dialogs[name];
			currentDialog.Open(true);
			state = States.DialogOpen;
			// A full effect timer makes Render's offset zero, so the dialog is drawn flat right
			// away. Because nextDialog equals currentDialog, the state machine stays in
			// DialogOpen.
			effectTimer = effectMax;

			nextDialog = currentDialog;
			resetNextDialog = false;
		}

		public void Update(Data.Update update, bool allowInput)
		{
			UpdateStateChanges();
			currentDialog.Update(update, allowInput);
			UpdateAnims(update);

			// Keeps the phase inside [0, 2π) so the float does not grow without bound.
			kittenBob += 0.08f;
			while (kittenBob >= MathHelper.TwoPi) {
				kittenBob -= MathHelper.TwoPi;
			}
		}

		/// <summary>
		/// True only when the named dialog is the current one.
		/// </summary>
		public bool IsFullyClosed(string name)
		{
			return currentDialog.Name == name && state == States.DialogClosed;
		}

		public bool IsFullyOpen(string name)
		{
			return currentDialog.Name == name && state == States.DialogOpen;
		}

		public void RenderEarly(Gfx.Data gfx)
		{
			target.SetAsRenderTarget(true);
			target.Sprites.Use(true);
			gfx.Dev.Clear(Color.Transparent);
			target.Sprites.Blend = separateAlpha;
			currentDialog.Render(gfx);
			target.Sprites.Blend = BlendState.NonPremultiplied;
			target.Sprites.Use(false);
			target.SetAsRenderTarget(false);
		}

		public void Render(Gfx.Data gfx)
		{
			if (renderAnimsEarly) {
				gfx.CurrentSprites.Flush();
				gfx.CurrentSprites.Blend = BlendState.NonPremultiplied;
				RenderAnims(gfx);
			}
			
			gfx.CurrentSprites.Flush();
			gfx.CurrentSprites.Blend = BlendState.AlphaBlend;
			float maxRot = MathHelper.ToRadians(90);

			// Used only to test for zero. Example: effectTimer 5 gives 10 * -480 / 15 = -320, and
			// effectTimer 15 gives 0.
			int yOff = (effectMax - effectTimer) * (-480) / effectMax;
			if (yOff != 0) {
				Texture2D tex = target.Texture;
				// Swings from 0 to -90°. At effectTimer 5 it is 10 * -90° / 15 = -60°.
				float rot = (effectMax - effectTimer) * -maxRot / effectMax;
				// The origin is the bottom-left corner of the texture, placed at (0, tex.Height),
				// so the dialog pivots about its bottom-left corner.
				Rectangle r = new Rectangle(0, tex.Height, 480, tex.Height);
				Vector2 orig = new Vector2(0f, tex.Height);
				// Opening forward or closing backward pivots about the bottom-right corner and
				// turns the other way, so the two directions mirror each other.
				if (nextDialogIsForwards && state == States.DialogOpeningEffect || !nextDialogIsForwards && state == States.DialogClosingEffect) {
					rot = -rot;
					r.X = 480;
					orig.X = 480f;
				}

				gfx.CurrentSprites.Batch.Draw(tex, r, null, Color.White, rot, orig, SpriteEffects.None, 1f);
			} else {
				Spr.Do(gfx, target.Texture, 0, 0, Color.White);
			}

			if (!renderAnimsEarly) {
				gfx.CurrentSprites.Flush();
				gfx.CurrentSprites.Blend = BlendState.NonPremultiplied;
				RenderAnims(gfx);
			}
		}

		private void UpdateStateChanges()
		{
			switch (state) {
				case States.DialogClosed:
					if (nextDialog != null) {
						// The incoming dialog is opened first and reset after that.
						currentDialog = nextDialog;
						state = States.DialogOpeningEffect;
						currentDialog.Open(false);
						if (resetNextDialog) currentDialog.Reset();
					}
					break;
				case States.DialogOpeningEffect:
					// Counts one step per Update call.
					this.effectTimer++;
					if (this.effectTimer >= this.effectMax) {
						this.effectTimer = this.effectMax;
						state = States.DialogOpening;
					}
					break;
				// This state lasts a single Update.
				case States.DialogOpening:
					state = States.DialogOpen;
					break;
				case States.DialogOpen:
					// A changed nextDialog starts the close. Requesting the dialog that is already
					// open triggers nothing.
					if (currentDialog != nextDialog) {
						currentDialog.Close(false);
						state = States.DialogClosing;
					}
					break;
				case States.DialogClosing:
					// Waits for the dialog to finish its own closing.
					if (currentDialog.State == DialogBase.States.Closed) {
						state = States.DialogClosingEffect;
					}
					break;
				case States.DialogClosingEffect:
					this.effectTimer--;
					if (effectTimer <= 0) {
						effectTimer = 0;
						// On the next Update the Closed case opens the pending nextDialog.
						state = States.DialogClosed;
					}
					break;
			}
		}

		private void InitAnims(Gfx.Data gfx, Assets assets)
		{
			// The cat starts with no texture. UpdateCatTex fills it in here and on every update.
			animCat = new AnimatedPic(null, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero);
			UpdateCatTex();
			Texture2D tex = null;

			for (int i = 0; i < 3; i++) {
				switch (i) {
					case 0:
						tex = assets.Tex("anim_kitten_02");
						break;
					case 1:
						tex = assets.Tex("anim_kitten_00");
						break;
					case 2:
						tex = assets.Tex("anim_kitten_01");
						break;
				}

				int animOrgYOff = tex.Height;
				// Kittens are spaced 70 px apart and each sits 2 px lower than the one before.
				// With i = 1, Start.X is 100.
				Vector2 Start = new Vector2(30 + i * 70, 270 - tex.Height + i * 2);
				Vector2 WeightA = new Vector2(Start.X - 60, Start.Y + animOrgYOff);
				Vector2 WeightB = WeightA + new Vector2(0, 0);

				Vector2 WeightC = Start + new Vector2(600, 200);
				animKittens[i] = new AnimatedPic(tex, WeightB, WeightA, Start, WeightC );
			}

			animTimer = 0;
			animState = AnimStates.Off;
		}

		private void UpdateCatTex()
		{
			// Positions are recomputed from the current texture size. Example: width 100 gives
			// End.X 350 and Start.X 380.
			Texture2D t = assets.Tex("comp_char");
			int texOrgYOff = t.Height;

			animCat.Tex = t;
			animCat.End = new Vector2(450 - t.Width, 270 - texOrgYOff);
			animCat.Start = new Vector2(animCat.End.X + 30, animCat.End.Y + texOrgYOff);
			animCat.WeightA = animCat.Start + new Vector2(0, 0);
			animCat.WeightB = animCat.End + new Vector2(-600, 200);
		}

		private void UpdateAnims(Data.Update update)
		{
			UpdateCatTex();

			if (animState == AnimStates.ComingOn) {
				animTimer += update.Delta;
				if (animTimer > 0) animCat.Show();

				// With any other count only the cat is shown, and the state never reaches On.
				if (animsToShow == 1) {
					if (animCat.IsFullyOnScreen) {
						animState = AnimStates.On;
						// Starting from 300 lets ComingOff count down through the hide thresholds.
						animTimer = 300;
					}
				} else if (animsToShow == 2) {
					// Kittens appear in steps of 100 time units, and On is reached once the last
					// one is fully on screen.
					if (animTimer > 100) animKittens[0].Show();
					if (animTimer > 200) animKittens[1].Show();
					if (animTimer > 300) animKittens[2].Show();
					if (animKittens[2].IsFullyOnScreen) {
						animState = AnimStates.On;
						animTimer = 300;
					}
				}
			}

			if (animState == AnimStates.ComingOff) {
				animTimer -= update.Delta;
				// Counting down from 300, kitten 2 hides at once, then kitten 1, kitten 0 and the
				// cat, each 100 units later.
				if (animTimer < 0) animCat.Hide();
				if (animTimer < 100) animKittens[0].Hide();
				if (animTimer < 200) animKittens[1].Hide();
				if (animTimer < 300) animKittens[2].Hide();
				if (!animCat.IsOnScreen) {
					animState = AnimStates.Off;
					animTimer = 0;
				}
			}

			// All pictures update every frame whatever the state, so their own motion carries on.
			animCat.Update(update, 1f);
			foreach (AnimatedPic k in animKittens) {
				k.Update(update, 1f);
			}
		}

		private void RenderAnims(Gfx.Data gfx)
		{
			animCat.Render(gfx);
			float bob = kittenBob;
			foreach (AnimatedPic k in animKittens) {
				// Each kitten's phase is 0.8 rad behind the previous one. The offset stays in the
				// range 0 to 16 px.
				k.GeneralOffset.Y = (int)(Math.Sin(bob) * 8) + 8;
				k.Render(gfx);
				bob += 0.8f;
			}
		}
	}
}
