/*
 * Owns the game's states (splash screens, stage curtains, front end, playing game, in-game pause)
 * and fans each update and render call out to them in a fixed order. The constructor builds them
 * in dependency order: the playing state must exist before the front end, which takes its level
 * list, and the pause state receives this manager itself. Only the splash screen is initialised
 * and activated at construction. Save writes levels and options only when the options are flagged
 * dirty.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Data;
using IxviLix.Gfx;
using Microsoft.Xna.Framework.Audio;

namespace IxviLix.Gamestates
{
    public class StateMngr
    {
        public SplashScreens SplashScreen;
        public StageCurtains StageCurtains;
        public FrontEnd FrontEnd;
        public PlayingGame PlayingGame;
        public IngamePause IngamePause;

        IxviLix.Data.Options options;
        IxviLix.Gfx.Assets assets;
        MyApp game;
        Engine.LoadSaveMngr SaveMngr;

        public StateMngr(IxviLix.Data.Options options, IxviLix.Gfx.Data gfx, IxviLix.Gfx.Assets assets, MyApp game)
        {
            this.options = options;
            this.assets = assets;
            this.game = game;

            SaveMngr = new Engine.LoadSaveMngr();

            SplashScreen = new SplashScreens(gfx, assets, game.Audio);
            StageCurtains = new StageCurtains(gfx, assets, game.Audio);
            // Built before FrontEnd because FrontEnd takes PlayingGame.Levels.
            PlayingGame = new PlayingGame(gfx, assets, SaveMngr, game.Audio);
            FrontEnd = new FrontEnd(options, gfx, assets, PlayingGame.Levels, game);
            IngamePause = new IngamePause(options, gfx, assets, this, game);

            SplashScreen.Init();
            SplashScreen.IsActive = true;
        }

        public void Save()
        {
            if(options.IsDirty)
                game.BelrenexFile.Save(PlayingGame.Levels, options);
        }

        public void Update(Data.Update update)
        {
            // A zero delta skips the whole frame, so no state is updated on it.
            if (update.Delta == 0)
                return;

            // Splash, front end and playing states also receive this manager; pause and curtains
            // are updated without it.
            SplashScreen.Update(update, this);
            FrontEnd.Update(update, this);
            PlayingGame.Update(update, this);
            IngamePause.Update(update);
            StageCurtains.Update(update);

        }

        public void RenderEarly(Gfx.Data gfx)
        {
            FrontEnd.RenderEarly(gfx);
            IngamePause.RenderEarly(gfx);
        }

        public void Render(Gfx.Data gfx)
        {
            SplashScreen.Render(gfx);
            FrontEnd.Render(gfx);
            PlayingGame.Render(gfx);
            IngamePause.Render(gfx);
            // RenderLast runs after every other state's Render, so what it draws lies over them.
            SplashScreen.RenderLast(gfx);
        }

        public void RenderPolys(Gfx.Data gfx)
        {
            StageCurtains.RenderPolys(gfx);
        }
    }
}
