/*
 * Plays named cutscenes. The constructor fills the title-to-script-lines dictionary through
 * Constructor.Do, and Show hands one entry to a Script player. Update and Render pass through to
 * that player only while it reports playing, so callers can drive this every frame.
 */
using System.Collections.Generic;
using IxviLix.Cutscenes;
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Menu;

namespace IxviLix.Gameplay
{
	public class CutsceneMngr
	{
		private CharacterMessage charMsg;
		public Dictionary<string, string[]> cutscenes = new Dictionary<string, string[]>();

		private Script scriptPlayer;

		public bool IsRunning { get { return scriptPlayer.IsPlaying; } }

		public CutsceneMngr(Gfx.Data gfx, Assets assets, CharacterMessage charMsg)
		{
			this.charMsg = charMsg;
			Constructor.Do(gfx, assets, charMsg, cutscenes);

			scriptPlayer = new Script();
		}

		public void Init()
		{
			scriptPlayer.Clear();
		}

		public void Show(string title)
		{
			// An unknown title throws KeyNotFoundException from the dictionary indexer.
			scriptPlayer.Start(cutscenes[title]);
		}

		public void Update(Update update)
		{
			if (IsRunning)
			{
				scriptPlayer.Update(update);
			}
		}

		public void Render(Gfx.Data gfx)
		{
			if (IsRunning)
			{
				scriptPlayer.Render(gfx);
			}
		}
	}
}
