/*
 * Runs a simple state machine for the game and loads shared debug assets. Init stores the manager
 * and tracing objects and loads three debug fonts and a white debug texture. Each Update first
 * swaps in any pending state, calling End on the old one and Begin on the new one. It then runs
 * the current state, whose return value becomes the next state. A subclass must call SetFirstState
 * before the first Update, and Render needs at least one Update to have run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxviLix.BelrenexGame.Data;
using IxviLix.BelrenexGame.Mngr;
using IxviLix.BelrenexTrc;

namespace IxviLix.BelrenexGame
{
    public class Game_Base
    {
        protected IxviLix.BelrenexGame.Mngr.GameMngr_Base belrenexGameMngrBase;
        protected IxviLix.BelrenexTrc.BelrenexFile belrenexFile;
        protected IxviLix.BelrenexTrc.BelrenexGamers belrenexGamers;

        private Point size;
        public Point Size
        {
            get { return this.size; }
        }

        protected SpriteFont debugFont;

        /// <summary>
        /// currentState is the running state; nextState is what its last Update returned, and a
        /// difference between them triggers a switch on the following Update.
        /// </summary>
        protected State_Base currentState;
        protected State_Base nextState;

        public Game_Base(Point size)
        {
            this.size = size;
        }

        public virtual void Init(Data.Init init, Data.Assets assets, BelrenexFile belrenexFile, BelrenexGamers belrenexGamers)
        {
            this.belrenexGameMngrBase = init.GameMngrBase;
            this.belrenexFile = belrenexFile;
            this.belrenexGamers = belrenexGamers;

            // Fonts are stored under short keys, so other code looks them up as "debug_small",
            // "debug" or "debug_large" rather than by content path.
            assets.LoadFont("debug_small", "aahgame/debug_small");
            assets.LoadFont("debug", "aahgame/debug_00");
            assets.LoadFont("debug_large", "aahgame/debug_large");
            this.debugFont = assets.Fonts["debug"];
            assets.LoadTexture("debug_16x16", "aahgame/white_16x16");
        }

        public virtual void Update(Data.Update update)
        {
            // On the very first Update currentState is null, so End is skipped and only Begin runs
            // on the state given to SetFirstState.
            if (this.nextState != this.currentState)
            {
                if (this.currentState != null)
                {
                    this.currentState.End(update);
                }

                this.currentState = this.nextState;

                // Begin runs before the new state's first Update in the same tick, so a state is
                // always set up before it is updated.
                this.currentState.Begin(update);
            }

            // A state that returns itself stays active; returning another state defers the switch
            // to the next call.
            this.nextState = this.currentState.Update(update);
        }

        public virtual void Render(Data.Render render)
        {
            this.currentState.Render(render);
        }

        /// <summary>
        /// Only queues the state; Begin is not called until the next Update, because nextState then
        /// differs from the null currentState.
        /// </summary>
        protected void SetFirstState(State_Base firstState)
        {
            this.nextState = firstState;
        }
    }
}
