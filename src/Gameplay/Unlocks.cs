/*
 * Decides whether a named unlock can be used. Outside trial mode every name is available; in trial
 * mode only the names listed in lockedInTrial are refused, matched by exact, case-sensitive
 * comparison.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace IxviLix.Gameplay
{
    public class Unlocks
    {
        public bool IsAvailable(string unlockName)
        {
            if (Guide.IsTrialMode)
            {
                foreach (var s in lockedInTrial)
                {
                    if (s == unlockName)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        string[] lockedInTrial = new string[] {
			"play_01", "play_02", "play_04", "play_05", "play_07", "play_08", "play_10", "play_11"
		};
        public Unlocks(List<Level> levels)
        {
        }
    }
}
