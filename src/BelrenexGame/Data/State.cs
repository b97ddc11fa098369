using IxviLix.Gamestates;
#if MOBILE
using EasyStorage;
#endif

namespace IxviLix.BelrenexGame.Data
{
    public class State
    {
        

        public State()
        {
        }
    }
}
