/*
 * Tracks which menu control holds the dialog pointer and tells each control when it gains or loses
 * it.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameData=IxviLix.Data;
using IxviLix.Menu;
using IxviLix.Menu.Control;

namespace IxviLix.Menu {
	public class DialogPointer {
		protected Base control;

		public virtual void PointTo(Base control) {
			// Pointing elsewhere does not clear the previous control's flag; LeaveControl does
			// that.
			if (this.control != control) {
				control.SetHasDialogPointer(true); 
				this.control = control;
			}
		}

		public virtual void LeaveControl() {
			if (control != null) {
				control.SetHasDialogPointer(false); 
				control = null;
			}
		}

		public virtual void Update(GameData.Update update) { }
		public virtual void Render(Gfx.Data gfx) { }
	}
}
