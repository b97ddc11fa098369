/*
 * Keeps a fixed table of three score entries, best first, and stores it as text, nine lines per
 * entry. Load and Save must keep the same field order. AttemptAddRecord finds where a new entry
 * ranks by walking up from the worst slot. It shifts the lower entries down, inserts the new one,
 * and returns its slot or -1.
 */
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gameplay {

	public class HighScores {
		public const int entryTotal = 3;

		public SingleHighScoreEntry[] Entries = new SingleHighScoreEntry[entryTotal];

		public HighScores() {
			for (int i = 0; i < entryTotal; i++) { 
				Entries[i] = new SingleHighScoreEntry();
			}
		}

		/// <summary>
		/// A short or malformed stream makes Parse throw partway, which leaves earlier entries
		/// already overwritten.
		/// </summary>
		public void Load(StreamReader reader, int version) {
			for (int i = 0; i < entryTotal; i++) {
				Entries[i].isUsed = bool.Parse (reader.ReadLine());
				Entries[i].VisibleName = (reader.ReadLine());
				Entries[i].LivesLeft = int.Parse(reader.ReadLine());
				Entries[i].ProgressFarthest = int.Parse(reader.ReadLine());
				Entries[i].Medal = (SingleHighScoreEntry.Medals) int.Parse(reader.ReadLine());
				Entries[i].IsGlared = bool.Parse(reader.ReadLine());
				Entries[i].IsWiggled = bool.Parse(reader.ReadLine());
				Entries[i].IsSpedUp = bool.Parse(reader.ReadLine());
				Entries[i].IsChameleoned = bool.Parse(reader.ReadLine());
			}
		}

		public void Save(StreamWriter writer) {
			for (int i = 0; i < entryTotal; i++) {
				writer.WriteLine(Entries[i].isUsed.ToString());
				writer.WriteLine(Entries[i].VisibleName);
				writer.WriteLine(Entries[i].LivesLeft.ToString());
				writer.WriteLine(Entries[i].ProgressFarthest.ToString());
				// Medal is stored as its integer value, so the enum values must stay stable for
				// saved files to load.
				writer.WriteLine(((int)Entries[i].Medal).ToString());
				writer.WriteLine(Entries[i].IsGlared.ToString());
				writer.WriteLine(Entries[i].IsWiggled.ToString());
				writer.WriteLine(Entries[i].IsSpedUp.ToString());
				writer.WriteLine(Entries[i].IsChameleoned.ToString());
			}
		}

		/// <summary>
		/// More lives ranks higher. Lives tie on farther progress, and then on higher
		/// CheatScoreForSorting; an exact tie does not displace. With used entries of lives 9, 5
		/// and 2, a new entry with 6 beats slots 2 and 1 and breaks at slot 0, so i++ gives slot 1.
		/// </summary>
		public int AttemptAddRecord(SingleHighScoreEntry newRecord) {
			bool canRecord = false;
			int i = entryTotal-1;

			for (; i >= 0; i--) {
				if (!Entries[i].isUsed) {
					canRecord = true;
				}else{
					if (								  // don't do, if...
							(newRecord.LivesLeft < Entries[i].LivesLeft)			// lesser lives,
							 || ((newRecord.LivesLeft == Entries[i].LivesLeft)		// or same lives, but lesser progress,
							   && ((newRecord.ProgressFarthest < Entries[i].ProgressFarthest)
							        || ((newRecord.ProgressFarthest == Entries[i].ProgressFarthest)
							              && (newRecord.CheatScoreForSorting <= Entries[i].CheatScoreForSorting))))
							 ) break;
					canRecord = true;
				}
			}

			// This is -1 when the last slot is used and the new record does not beat it.
			if (!canRecord) { return -1; }
			i++;		// moveDown ++1

			// The last entry falls off the table, and the entries from i downward move one slot
			// lower.
			for (int j = entryTotal-1; j > i; j--) {
				Entries[j] = Entries[j - 1];
			}
			
			Entries[i] = newRecord;

			return i;
		}
	}
}
