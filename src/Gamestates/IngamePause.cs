/*
 * Runs the in-game pause menu as a small state machine driven by Update. The constructor builds a
 * dialog manager holding an empty "blank" dialog and an "options" dialog. Show opens the options
 * dialog. Hide, quit and restart each start a transition that Update completes once the dialog has
 * closed or the stage curtains have shut. The option controls read and write entries in the shared
 * Options object and mark it dirty. Render fades a vignette in or out with the state, then draws
 * the dialogs on top.
 */
using IxviLix.Data;
using IxviLix.Gfx;
using IxviLix.Menu;
using IxviLix.Menu.Control;
using IxviLix.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Audio = IxviLix.BelrenexGame.Data.Audio;

namespace IxviLix.Gamestates
{
    public class IngamePause
    {
        /// <summary>
        /// Open is the only state that accepts Start to close the menu. Unpausing waits for the
        /// options dialog to finish closing. Quitting and Restarting wait for the stage curtains to
        /// close.
        /// </summary>
        enum States
        {
            Closed,
            Open,
            Unpausing,
            Quitting,
            Restarting
        }

        private DialogMngr dialogMngr;
        private Audio audio;

        public bool IsActive;

        private Assets assets;
        private StateMngr stateMngr;

        private States state;

        /// <summary>
        /// alpha is the vignette's opacity. Each Update moves it by alphaSpeed, clamped between 0
        /// and alphaMax, and Show resets all three.
        /// </summary>
        private int alpha, alphaSpeed, alphaMax;

        private Options options;

        private MyApp game;

        /// <summary>
        /// NewBlank and NewOptions read the assets field rather than a parameter for their
        /// pointers, so the constructor must set that field before calling this.
        /// </summary>
        public void CreateMenus(Options options, Gfx.Data gfx, Assets assets, MyApp game)
        {
            audio = game.Audio;

            dialogMngr = new DialogMngr(gfx, assets, game.Audio);

            NewBlank();
            NewOptions(options, assets, game);
        }

        private void NewBlank()
        {
            // The blank dialog has no controls. Opening it is how the options dialog gets closed,
            // both in Hide and after a quit or restart.
            new DialogBase(dialogMngr, "blank", new DialogPointerCog(assets));
        }

        private void NewOptions(Options options, Assets assets, MyApp game)
        {
            int width = 300;
            int fieldsPerScreen = 5;
            var dim = new Vector2(0, 32);
            // With a zero width step and a 32 pixel height step, pos starts at (240, 55) on the
            // 480 by 270 layout. Each control then sits 32 pixels lower, so the sixth lands at y
            // 215.
            var pos = new Vector2((480 - dim.X * fieldsPerScreen) / 2.0f, (270 - dim.Y * fieldsPerScreen) / 2.0f);

            var dialog = new DialogBase(dialogMngr, "options", new DialogPointerCog(assets));

            // Pressing back on the options dialog goes to OnPressStart, which saves and hides just
            // as accepting Continue does.
            dialog.SetBackFunction(OnPressStart, game);            

            var continueCog = new CogToUnpause(assets, "return", "icon/back", (int)pos.X, (int)pos.Y, width, "Continue Rescue", true, this);
            // Continue and Restart both save through AttemptSave, with the game passed as the
            // callback data.
            continueCog.OnAccepted = AttemptSave;
            continueCog.OnAcceptedData = game;
            dialog.AddControl(continueCog);
            pos += dim;

            var restartCog = new CogRestartLevel(assets, "restart", "icon/menuforward", (int)pos.X, (int)pos.Y, width, "Restart Level", false, this);
            restartCog.OnAccepted = AttemptSave;
            restartCog.OnAcceptedData = game;
            dialog.AddControl(restartCog);
            pos += dim;

            var volume = new CogMultiOptions(assets, "volume", "icon/menumulti", (int)pos.X, (int)pos.Y, width, true, 4, new string[] { "Volume 0%", "Volume 25%", "Volume 50%", "Volume 75%", "Volume 100%" });
            volume.Changed += VolumeChanged;
            volume.ValueRequested += VolumeRequested;
            volume.Tag = options;
            dialog.AddControl(volume);
            pos += dim;

            // When the screen resolution upscales perfectly, only two pixel modes are offered, so
            // the stored index is then 0 or 1.
            var pixelSize = new CogMultiOptions(assets, "stretch_image", "icon/menumulti", (int)pos.X, (int)pos.Y, width, false, 0, game.IsScreenResPerfectUpscale ? new string[] { "Biggest Pixels", "Tiny Square Pixels" }: new string[] { "Biggest Pixels", "Tiny Square Pixels", "Big Square Pixels" });
            pixelSize.Changed += PixelSizeChanged;
            pixelSize.ValueRequested += PixelSizeRequested;
            pixelSize.Tag = options;
            dialog.AddControl(pixelSize);
            pos += dim;

            var smoothPixels = new CogBool(assets, "smooth_pixels", "icon/menuboolean", (int)pos.X, (int)pos.Y, width, "Smooth Pixels", true, options.Bools["smooth_pixels"]);
            smoothPixels.Changed += BoolOptionChanged;
            smoothPixels.ValueRequested += BoolOptionRequested;
            smoothPixels.Tag = options;
            dialog.AddControl(smoothPixels);
            pos += dim;

            dialog.AddControl(new CogToQuitToMainMenu(assets, "quit", "icon/menuforward", (int)pos.X, (int)pos.Y, width, "Exit To Main Menu", false, this));
            pos += dim;

            // The order of names sets vertical navigation between controls, top to bottom, with
            // Continue selected first.
            dialog.LinkV(new string[] { "return", "restart", "volume", "stretch_image", "smooth_pixels", "quit" });
            dialog.SetSelected("return");
        }

        private void AttemptSave(object data)
        {
            var game = (MyApp)data;
            game.RubbishConvenientSave();
        }

        /// <summary>
        /// The volume control shows the stored index, 0 to 4, from the integer options under the
        /// control's name.
        /// </summary>
        private int VolumeRequested(CogMultiOptions sender)
        {
            var options = (Options)sender.Tag;
            return options.Ints[sender.Name];
        }

        private bool VolumeChanged(CogMultiOptions sender, int requestedIdx, string[] optionTexts)
        {
            Options options = (Options)sender.Tag;
            options.Ints[sender.Name] = requestedIdx;
            options.IsDirty = true;

            // The audio receives the option index, 0 to 4, not the percentage shown in the text.
            audio.GlobalVolume = requestedIdx;

            return true;
        }

        private int PixelSizeRequested(CogMultiOptions sender)
        {
            Options options = (Options)sender.Tag;
            return options.Ints[sender.Name];
        }

        private bool PixelSizeChanged(CogMultiOptions sender, int requestedIdx, string[] optionTexts)
        {
            Options options = (Options)sender.Tag;
            options.Ints[sender.Name] = requestedIdx;
            options.IsDirty = true;
            return true;
        }

        /// <summary>
        /// The stored bool maps to option index 1 for true and 0 for false. BoolOptionChanged maps
        /// it back the same way.
        /// </summary>
        private int BoolOptionRequested(CogMultiOptions sender)
        {
            var options = (Options)sender.Tag;
            return (options.Bools[sender.Name]) ? 1 : 0;
        }

        private bool BoolOptionChanged(CogMultiOptions sender, int requestedIdx, string[] optionTexts)
        {
            var options = (Options)sender.Tag;
            options.Bools[sender.Name] = requestedIdx == 1;
            options.IsDirty = true;
            return true;
        }

        /// <summary>
        /// Saves before hiding, so closing the menu with back or Start stores progress the same way
        /// Continue does.
        /// </summary>
        private void OnPressStart(object data)
        {
            var game = (MyApp)data;
            game.RubbishConvenientSave();
            Hide();
        }

        public IngamePause(Options options, Gfx.Data gfx, Assets assets, StateMngr stateMngr, MyApp game)
        {
            this.options = options;
            this.assets = assets;
            this.stateMngr = stateMngr;
            this.game = game;
            IsActive = false;

            CreateMenus(options, gfx, assets, game);
            state = States.Closed;
        }

        public void Show()
        {
            IsActive = true;
            // The selection returns to Continue on every opening, not only the first.
            dialogMngr.Dialogs["options"].SetSelected("return");
            dialogMngr.OpenMenu("options", true);
            state = States.Open;

            // The vignette fades in from zero. At 16 per update it reaches the maximum of 192
            // after 12 updates.
            alpha = 0;
            alphaSpeed = 16;
            alphaMax = 192;
        }

        public void Hide()
        {
            // Hide only begins closing. Update clears IsActive once the options dialog reports
            // fully closed.
            dialogMngr.OpenMenu("blank", false);
            state = States.Unpausing;
        }

        public void QuitToMainMenu()
        {
            // Only the curtains start closing here. The switch to the front end happens in Update
            // once they are shut.
            stateMngr.StageCurtains.Close();
            state = States.Quitting;
        }

        public void RestartLevel()
        {
            stateMngr.StageCurtains.Close();
            state = States.Restarting;
        }

        public void Update(Update update)
        {
            if (!IsActive) return;

            // The dialog manager is told whether the stage curtains are hidden, so it can behave
            // differently while they are shown.
            dialogMngr.Update(update, !stateMngr.StageCurtains.IsVisible);
            
            if (state == States.Unpausing && dialogMngr.IsFullyClosed("options"))
            {
                state = States.Closed;
                IsActive = false;
            }

            if (state == States.Open)
            {
                // Start closes the menu only after the opening animation has finished, so the
                // press that opened it is not taken.
                if(update.Input.Main.IsPressed(UserInput.Inputs.Start) && dialogMngr.IsFullyOpen("options"))
                {
                    Hide();
                }
            }

            // State stays Quitting here, but clearing IsActive stops further Updates until Show is
            // called again.
            if(state == States.Quitting && stateMngr.StageCurtains.IsClosed)
            {
                IsActive = false;
                dialogMngr.OpenMenuInstantly("blank");
                stateMngr.PlayingGame.IsActive = false;
                stateMngr.FrontEnd.Init();
                stateMngr.FrontEnd.IsActive = true;
                stateMngr.StageCurtains.Open();
            }

            // The level is rebuilt while the curtains hide it, and the state returns to Closed
            // before they reopen.
            if (state == States.Restarting && stateMngr.StageCurtains.IsClosed)
            {
                IsActive = false;
                stateMngr.PlayingGame.Reinit();
                dialogMngr.OpenMenuInstantly("blank");
                state = States.Closed;
                stateMngr.StageCurtains.Open();
            }

            // After Hide, alpha drops from 192 to 0 in 12 updates. Restarting, like Open, keeps
            // fading in.
            if(state == States.Unpausing || state == States.Quitting)
            {
                alpha -= alphaSpeed;
                if (alpha < 0) alpha = 0;
            }
            else
            {
                alpha += alphaSpeed;
                if (alpha > alphaMax) alpha = alphaMax;
            }
        }

        public void RenderEarly(Gfx.Data gfx)
        {
            if (IsActive)
            {
                dialogMngr.RenderEarly(gfx);
            }
        }

        public void Render(Gfx.Data gfx)
        {
            if (!IsActive) return;

            // Setting Blend flushes the current batch if it has begun, so earlier sprites keep
            // their own blend.
            gfx.CurrentSprites.Blend = BlendState.NonPremultiplied;

            Color color = new Color((byte)0xff, (byte)0xff,(byte)0xff, (byte)alpha);

            Spr.Do(gfx, assets.Tex("effects/vignette2"), 0, 0, color);

            Sprites sprites = gfx.CurrentSprites;
            // When this batch is held only once, ending and beginning it again draws the vignette
            // first and resets blend and sampling before the dialogs.
            sprites.Use(false);
            sprites.Use(true);
            
            dialogMngr.Render(gfx);

           
        }
    }
}
