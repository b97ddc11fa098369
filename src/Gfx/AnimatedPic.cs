/*
 * A picture that slides in and out along a Catmull-Rom curve and casts a drop shadow. A four-state
 * machine moves a time value from 0 to 1 and back. Show and Hide only request a transition, Update
 * advances it and recomputes the picture and shadow positions, and Render draws shadow then
 * picture. GeneralOffset shifts both at draw time only.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;

namespace IxviLix.Gfx {
	public class AnimatedPic {

		public Vector2 CalcedPos;
		public Vector2 ShadowPos;
		public Vector2 GeneralOffset = Vector2.Zero;

		public Texture2D Tex;
		/// <summary>
		/// WeightA and WeightB are the outer control points. The path runs from Start at time 0 to
		/// End at time 1.
		/// </summary>
		public Vector2 WeightA;
		public Vector2 Start;
		public Vector2 End;
		public Vector2 WeightB;
		private enum States { Off, ComingOn, On, ComingOff }
		private States state;
		private float time;

		public bool IsOnScreen {
			get {
				return state != States.Off;
			}
		}
		public bool IsFullyOnScreen {
			get {
				return state == States.On;
			}
		}

		public AnimatedPic(Texture2D tex, Vector2 weightA, Vector2 start, Vector2 end, Vector2 weightB) {
			this.Tex = tex;
			this.WeightA = weightA;
			this.Start = start;
			this.End = end;
			this.WeightB = weightB;
			
			state = States.Off;
			CalcedPos = Vector2.Zero;
			ShadowPos = Vector2.Zero;
			time = 0;
		}

		public void Show() {
			// Showing while ComingOff reverses from the current time instead of jumping back to
			// Start.
			if(state != States.On) { state = States.ComingOn; }
		}

		public void Hide() {
			if(state != States.Off) { state = States.ComingOff; }
		}

		public void HideNow() {
			time = 0;
			state = States.Off;
		}

		public void Update(IxviLix.Data.Update update, float modifier) {

			if (state == States.ComingOn) {
				// time rises by 0.004 * Delta * modifier. With modifier 1, the slide completes
				// once Delta has summed to 250.
				time += update.Delta*0.004f*modifier;
				if (time >= 1.0f) {
					time = 1.0f;
					state = States.On;
				}
			}

			if (state == States.ComingOff) {
				time -= update.Delta*0.004f*modifier;
				if (time <= 0.0f) {
					time = 0.0f;
					state = States.Off;
				}
			}

			if (state != States.Off) {
				CalcedPos.X = MathHelper.CatmullRom(WeightA.X,Start.X,End.X,WeightB.X,time);
				CalcedPos.Y = MathHelper.CatmullRom(WeightA.Y,Start.Y,End.Y,WeightB.Y,time);

				// At time 0 the shadow sits 136 pixels right and down of the picture, and it
				// closes to 8 once fully shown.
				ShadowPos.X = CalcedPos.X + 8 + (128 * (1f-time)); 
				ShadowPos.Y = CalcedPos.Y + 8 + (128 * (1f-time)); 
			}
		}

		public void Render(Gfx.Data gfx) {
			if(state != States.Off) {
				// Shadow alpha runs from 0 to 128 and picture brightness from 127 to 255. At time
				// 0.5 they are 64 and 191.
				byte shadowCol = (byte)(128 * time);

				gfx.CurrentSprites.Batch.Draw(Tex, ShadowPos + GeneralOffset, new Color((byte)0,(byte)0,(byte)0,shadowCol));
				byte sourceCol = (byte)(shadowCol + 127);
				gfx.CurrentSprites.Batch.Draw(Tex, CalcedPos + GeneralOffset, new Color(sourceCol,sourceCol,sourceCol,(byte)255));
			}
		}
	}
}
