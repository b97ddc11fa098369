/*
 * Writes named cutscene scripts, each an array of comma-separated command strings, into the
 * caller's dictionary; here only an "intro" script is stored.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using IxviLix.Gfx;
using IxviLix.Menu;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Cutscenes
{
	public class Constructor
	{
		public static void Do(Gfx.Data gfx, Assets assets, CharacterMessage charMsg,
			Dictionary<string, string[]> cutscenes)
		{
			// Indexer assignment replaces any existing "intro" entry instead of throwing on a
			// duplicate key as Add would.
			cutscenes["intro"] = new string[] {
				"actor_create,kitten1,20,20",
				"anim_create,kitten1_sit,anim/cat_sitting,1,0,bm",
				"actor_playanim,kitten1_sit",
				"pause_time,100",
			};
		}
	}
}
