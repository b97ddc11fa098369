/*
 * The game application. It registers gamer services and save helpers, picks a full-screen back
 * buffer and works out whether the screen is a whole multiple of 480 by 270, then creates the
 * state manager and a 480 by 270 render target. Each update builds a Data.Update with a capped
 * delta and the input, and hands it to the state manager. Each draw lets the states render early,
 * then renders them into the target with point sampling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Gfx = global::IxviLix.Gfx;
using BelrenexGame = global::IxviLix.BelrenexGame;

namespace IxviLix
{
    public class MyApp : Engine.BaseApp
    {
        public BelrenexTrc.BelrenexFile BelrenexFile;
        public BelrenexTrc.BelrenexGamers BelrenexGamers;
        public bool IsScreenResPerfectUpscale;
        Gfx.Target otherTarget;
        Gamestates.StateMngr stateMngr;
        Texture2D texVignette;

        public MyApp(string[] args)
            : base(args)
        {
            // Gamer services back the Guide calls, such as the trial-mode check used for unlocks.
            Components.Add(new GamerServicesComponent(this));
            BelrenexFile = new BelrenexTrc.BelrenexFile(this);
            BelrenexGamers = new BelrenexTrc.BelrenexGamers();
            IsMouseVisible = true;
        }

        public void RubbishConvenientSave()
        {
            stateMngr.Save();
        }

        protected override void SetMainBufferData(GraphicsDeviceManager graphics, bool isFullScreen)
        {
            isFullScreen = true;
            if (isFullScreen)
            {
                graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;

                IsScreenResPerfectUpscale = true;
                var scale = 1;
                // Scale steps up while both sides exceed 480 and 270 times scale, and a match on
                // either side alone ends the loop. For example, 1920 by 1080 stops at scale 4 with
                // a match, while 1366 by 768 passes scale 2 and fails at 3, so the upscale is
                // marked not perfect.
                while (true)
                {
                    if (graphics.PreferredBackBufferWidth == 480 * scale || graphics.PreferredBackBufferHeight == 270 * scale)
                    {
                        break;
                    }
                    else
                    {
                        if (graphics.PreferredBackBufferWidth > 480 * scale && graphics.PreferredBackBufferHeight > 270 * scale)
                        {
                            scale++;
                        }
                        else
                        {
                            IsScreenResPerfectUpscale = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                graphics.PreferredBackBufferWidth = 960;
                graphics.PreferredBackBufferHeight = 540;

                IsScreenResPerfectUpscale = true;
            }

            graphics.IsFullScreen = isFullScreen;

            graphics.SynchronizeWithVerticalRetrace = true;
        }

        protected override void LoadContent(Gfx.Data gfx, Gfx.Assets assets)
        {
            int scale = 4;

            // With scale 4 the view is 1920/64 = 30 tiles wide and 1080/64 = 16 tiles high, since
            // integer division drops the 0.875.
            gfx.W = 1920 / (scale * 16);
            gfx.H = 1080 / (scale * 16);
            // The whole upscale of the 480 wide target: 960 gives 2, 1920 gives 4.
            gfx.Scale = (graphics.PreferredBackBufferWidth / 480);

            Gfx.Preload.Textures(gfx, assets);
            stateMngr = new Gamestates.StateMngr(options, gfx, assets, this);

            // The main target is 480 by 270, which is 30 by 16.875 tiles of 16 pixels, matching
            // the view size above.
            target = new Gfx.Target(gfx, 1920 / scale, 1080 / scale, true);
            otherTarget = new Gfx.Target(gfx, 50, 25, true);
            texVignette = assets.Tex("effects/vignette");
        }

        protected override void UpdateGame(GameTime gameTime)
        {
            Data.Update appUpdateData = new Data.Update();
            // The value is in milliseconds and is used as the per-frame step for all states.
            appUpdateData.Delta = gameTime.ElapsedGameTime.Milliseconds;
            // Frames over 30 ms of game time get zero delta, so a stall does not jump gameplay
            // forward. Milliseconds is the 0 to 999 part of the TimeSpan, not its total.
            if (gameTime.ElapsedGameTime.Milliseconds > 30)
            {
                appUpdateData.Delta = 0;
            }
            appUpdateData.Input = input;

            stateMngr.Update(appUpdateData);

            base.UpdateGame(gameTime);
        }

        protected override void DrawScene(GameTime gameTime)
        {
            RenderEarly();

            // Early rendering runs before the main target is bound.
            target.SetAsRenderTarget(true);
            target.Sprites.Use(true);
            Render();
            target.Sprites.Use(false);
            target.SetAsRenderTarget(false);
        }

        void RenderEarly()
        {
            stateMngr.RenderEarly(gfx);
        }

        void Render()
        {
            GraphicsDevice.Clear(Color.Black);
            // Point sampling keeps texels hard-edged when they are scaled.
            gfx.CurrentSprites.Sampler = SamplerState.PointClamp;
            stateMngr.Render(gfx);
            stateMngr.RenderPolys(gfx);
        }
    }
}
