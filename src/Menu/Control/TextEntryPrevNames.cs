/*
 * Menu control for picking a previously used name for a high score. On Open it collects the last
 * entered name plus the name of every used high-score entry across the given levels, then selects
 * the last entered name. Left and right move through the sorted list. Accept writes the chosen
 * name into the HighScoreEdit control, found by name in the same dialog. Render shows up to three
 * names, keeping the selection centred.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Gamestates;
using IxviLix.Gameplay;
using IxviLix.Utils;

namespace IxviLix.Menu.Control
{
	public class TextEntryPrevNames : Cog
	{
		private List<Level> levels;
		private Rectangle rect;
		private List<string> names = new List<string>();
		private int idx;
		private string highScoreTableControlName;
		private SpriteFont font;

		public TextEntryPrevNames(Assets assets, string name, Rectangle rect, bool isIconLeft, string highScoreTableControlName,
			List<Level> levels)
			: base(assets, name, "icon/button_a", rect.X, rect.Y, rect.Width, "", isIconLeft)
		{
			this.levels = levels;
			this.rect = rect;
			this.idx = 0;
			this.highScoreTableControlName = highScoreTableControlName;
			this.font = assets.Font("debug");
		}

		public override void Open(bool isInstant)
		{
			base.Open(isInstant);

			GenerateMostFrequentNamesList();
			
			HighScoreEdit highScoreEdit = (HighScoreEdit)ParentDialog.Controls[highScoreTableControlName];
			// IndexOf returns -1 when the name is absent or null, so selection falls back to the
			// first name.
			idx = names.IndexOf(highScoreEdit.LastEnteredName);
			if ((idx < 0) || (idx >= names.Count))
			{
				idx = 0;
			}
		}

		public override void UpdateOpenActive(Update update, bool isInputable)
		{
			base.UpdateOpenActive(update, isInputable);

			if (IsSelected)
			{
				UserInput menuInput = update.Input.Main;
				if (menuInput.IsPressed(UserInput.Inputs.MenuAccept))
				{
					HighScoreEdit highScoreEdit = (HighScoreEdit)ParentDialog.Controls[highScoreTableControlName];
					// The list is never empty because of the fallback name, so names[idx] is
					// valid. Storing NeatName as LastEnteredName lets the next Open select it
					// again.
					highScoreEdit.HighScoreToEdit.SetName(names[idx]);
					highScoreEdit.LastEnteredName = highScoreEdit.HighScoreToEdit.NeatName;
				}
				else if (menuInput.IsPressedOrRepeated(UserInput.Inputs.MenuRight) && idx < (names.Count - 1))
				{
					idx++;
				}
				else if (menuInput.IsPressedOrRepeated(UserInput.Inputs.MenuLeft) && idx > 0)
				{
					idx--;
				}
			}
		}

		public override void Render(Gfx.Data gfx)
		{
			base.Render(gfx);

			Color textColEntered = IsSelected ? Color.Black : Color.Goldenrod;
			Color textColFocussed = IsSelected ? Color.White : Color.Goldenrod;

			int shown = 3;
			// With three shown, the window runs from idx - 1. At idx 0, start is -1, so x moves
			// from 160 to 240 and start becomes 0, keeping the selected name at the centre (240).
			// At idx 5 of 6 names, end is clipped from 7 to 6, so names appear at 160 and 240.
			int start = this.idx - shown / 2;
			int end = start + shown;

			int spacing = 80;
			int x = 240 - spacing * (shown / 2);

			if (start < 0)
			{
				x = x + (-start) * spacing;
				start = 0;
			}
			if (end > names.Count)
			{
				end = names.Count;
			}

			for (int i = start; i < end; i++)
			{
				Color col = (i == idx) ? textColFocussed : textColEntered;

				Txt.DoC(gfx, font, names[i], x, rect.Y - 13, 20, col);
				x += spacing;
			}
		}

		private void GenerateMostFrequentNamesList()
		{
			// The list is rebuilt on every Open, so new high scores appear next time.
			names.Clear();

			HighScoreEdit highScoreEdit = (HighScoreEdit)ParentDialog.Controls[highScoreTableControlName];
			if (highScoreEdit.LastEnteredName != null)
			{
				names.Add(highScoreEdit.LastEnteredName);
			}

			foreach (Level l in levels)
			{
				if (l.HighScores != null)
				{
					foreach (SingleHighScoreEntry s in l.HighScores.Entries)
					{
						// Skips unused entries and the "___" placeholder. Repeats of the same
						// NeatName are added only once.
						if (s.isUsed && (s.VisibleName != "___"))
						{
							if (!names.Contains(s.NeatName))
							{
								names.Add(s.NeatName);
							}
						}
					}
				}
			}

			// With no names at all, a default name is offered so there is always something to
			// select.
			if (names.Count == 0)
			{
				names.Add("BELRENEX");
			}

			// Sorting happens after collection, so the last entered name is not necessarily first.
			// Open finds its index again afterwards.
			names.Sort();
		}
	}
}
