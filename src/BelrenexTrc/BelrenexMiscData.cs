using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#if MOBILE
using EasyStorage;
#endif
#if WIN
using System.IO.IsolatedStorage;
using EasyStorage;
#endif

namespace IxviLix.BelrenexTrc
{
    /// <summary>
    /// Class-of-sorts for things that I needed to move here.
    /// </summary>
    public class BelrenexMiscData
    {
        public static PlayerIndex MainPlayerIdx;
        public static bool MainPlayerIdxValid = false;

        public BelrenexMiscData()
        {
        }
    }
}
