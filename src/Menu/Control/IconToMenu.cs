/*
 * A menu icon that, when selected and accepted, plays a selection sound and asks the parent dialog
 * manager to switch to a named menu. In any-pad mode, whichever of the four pads presses accept or
 * start becomes the main input and its index is recorded as the main player. A target of "dummy"
 * still adopts the pad but switches no menu.
 */
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.BelrenexTrc;
using Microsoft.Xna.Framework;

namespace IxviLix.Menu.Control
{
	public class IconToMenu : Icon
	{
		string toMenu;
		bool isForwards;
		bool anyPad;

		public IconToMenu(Assets assets, string name, string texName, int x, int y, string toMenu, bool isForwards) : base(assets, name, texName, x, y)
		{
			this.toMenu = toMenu;
			this.isForwards = isForwards;
			this.anyPad = false;
		}

		public IconToMenu(Assets assets, string name, string texName, int x, int y, string toMenu, bool isForwards, bool anyPad) : base(assets, name, texName, x, y)
		{
			this.toMenu = toMenu;
			this.isForwards = isForwards;
			this.anyPad = anyPad;
		}

		/// <summary>
		/// The base update runs first, before this icon checks for a press.
		/// </summary>
		public override void UpdateOpenActive(Update update, bool isInputable)
		{
			base.UpdateOpenActive(update, isInputable);

			if (anyPad) {
				if (IsSelected) {
					// Scans all four pads; the first one counting a press wins.
					for (int i = 0; i < 4; i++) {
						if (
							update.Input.Pads[i].IsPressed(UserInput.Inputs.MenuAccept) ||
							update.Input.Pads[i].IsPressed(UserInput.Inputs.Start)
						) {
							// Later input reads through Main come from the pad that pressed here.
							update.Input.Main = update.Input.Pads[i];
							BelrenexMiscData.MainPlayerIdxValid = true;
							BelrenexMiscData.MainPlayerIdx = (PlayerIndex)i;
							if (toMenu != "dummy") {
								OnSelected();
								ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
								ParentDialog.DialogMngr.OpenMenu(toMenu, isForwards);
							}
							break;
						}
					}
				}
			} else {
				// Only the current main pad's MenuAccept counts in this mode, and Start is
				// ignored.
				if (IsSelected && update.Input.Main.IsPressed(UserInput.Inputs.MenuAccept) && toMenu != "dummy") {
					OnSelected();
					ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
					ParentDialog.DialogMngr.OpenMenu(toMenu, isForwards);
				}
			}
		}
	}
}
