/*
 * Menu controls for level selection and the pause screen. HighScoreTable draws a panel for one
 * level through an AnimatedPic: its top ten entries with medals and flag icons, or, for a locked
 * level, a rotating three-line message. When a new level is requested while the panel is showing,
 * it hides the panel and queues the level, and Update swaps the level in once the panel is off
 * screen. HighScoreEdit draws the prompt for typing a name into a new entry. The two Cog
 * subclasses turn MenuAccept on a selected cog into a call on the IngamePause they were given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.Gfx;
using IxviLix.Data;
using IxviLix.Gameplay;
using IxviLix.Utils;

namespace IxviLix.Menu.Control
{
    public class HighScoreTable : Base
    {
        SpriteFont font;
        SpriteFont smallFont;
        Level level;
        /// <summary>
        /// Level waiting to be shown once the current panel has finished hiding; null when nothing
        /// is queued.
        /// </summary>
        Level nextLevel;

        AnimatedPic animatedPic;

        Texture2D medalTex;

        /// <summary>
        /// Grows by update.Delta every frame and is never reset; it drives the flashing and bobbing
        /// of entries with JustSet.
        /// </summary>
        float timer = 0;

        bool isLocked = false;
        bool nextIsLocked = false;
        /// <summary>
        /// Starts at -1 because Update increments it before use, so the first locked level queued
        /// through Update reads row 0.
        /// </summary>
        int lockedMsgIdx = -1;
        /// <summary>
        /// Each row is one message of three centred lines, shown in row order.
        /// </summary>
        string[,] lockedMsgs = { { "Buy now", "to unlock", "this level" },
                                 { "Please buy now", "to unlock", "this level" },
                                 { "", "It's really cheap", "" },
                                 { "80 points", "is practically", "free these days" },
                                 { "Would you buy", "it if I told", "you a joke?" },
                                 { "Why did the", "chicken cross", "the road?" },
                                 { "To buy this", "game for only", "80 points" },
                                 { "", "I'm sorry", "" },
                                 { "But the point", "still stands.", "It is cheap" },
                                 { "OK, Begging", "demeans", "everyone" } };

        public HighScoreTable(Assets assets, string name, int x, int y)
            : base(assets, name)
        {
            font = assets.Font("debug");
            smallFont = assets.Font("debug3");

            var pos = new Vector2(168, 94);
            var pos2 = new Vector2(pos.X + 60, 270);
            var posOffOut = new Vector2(0, 0);
            var posOffIn = pos + new Vector2(-600, 200);
            animatedPic = new AnimatedPic(null, posOffOut, pos2, pos, posOffIn);
            
            medalTex = assets.Tex("medals");
        }

        /// <summary>
        /// A second call while the panel is still hiding overwrites the queued level and lock flag,
        /// so only the latest request is shown.
        /// </summary>
        public void SetLevelToShow(Level level, bool isAvailable)
        {
            if (animatedPic.IsOnScreen)
            {
                animatedPic.Hide();
                nextLevel = level;
                nextIsLocked = !isAvailable;
            }
            else
            {
                animatedPic.Show();
                this.level = level;
                isLocked = !isAvailable;
            }
        }

        public override void Open(bool isInstant)
        {
            base.Open(isInstant);
            // Clearing both levels stops a level queued before opening from being swapped in, and
            // HideNow starts the panel off screen.
            level = nextLevel = null;
            animatedPic.HideNow();
        }

        public override void Close(bool isInstant)
        {
            base.Close(isInstant);
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            // The pic is advanced before IsOnScreen is tested, so the queued level swaps in on the
            // same frame the hide ends.
            animatedPic.Update(update, 2);

            if (!animatedPic.IsOnScreen && nextLevel != null)
            {
                level = nextLevel;
                nextLevel = null;
                isLocked = nextIsLocked;
                nextIsLocked = false;
                animatedPic.Show();
                if (isLocked)
                {
                    // Wraps over the ten rows: after row 9 the next locked level shows row 0
                    // again.
                    lockedMsgIdx = (lockedMsgIdx + 1) % lockedMsgs.GetLength(0);
                }
            }

            timer += update.Delta;

            base.Update(update, isInputable);
        }

        public override void Render(Gfx.Data gfx)
        {
            // Fallback layout; x and y are overwritten from CalcedPos whenever anything is drawn,
            // and the panel stays 254 by 152.
            int x = 178;
            int y = 94;
            int w = 254;
            int h = 152;
            int alpha = 255;
            // alpha / 2 gives 127, a half-transparent black backing.
            Color cShadow = new Color((byte)0, (byte)0, (byte)0, (byte)(alpha / 2));
            Color cText = new Color((byte)255, (byte)255, (byte)255, (byte)alpha);

            // Nothing is drawn with no level or while the pic is off screen.
            if (level != null && animatedPic.IsOnScreen)
            {
                x = (int)animatedPic.CalcedPos.X;
                y = (int)animatedPic.CalcedPos.Y;

                Spr.Do(gfx, assets.Tex("white"), x, y, cShadow, w, h);
                Txt.DoC(gfx, font, level.Plans.DisplayName, x + w / 2, y, w, cText);
                y += font.LineSpacing;

                if (isLocked)
                {
                    y += font.LineSpacing;
                    Txt.DoC(gfx, font, lockedMsgs[lockedMsgIdx, 0], x + w / 2, y, w, Color.Red);
                    y += font.LineSpacing;
                    Txt.DoC(gfx, font, lockedMsgs[lockedMsgIdx, 1], x + w / 2, y, w, Color.Red);
                    y += font.LineSpacing;
                    Txt.DoC(gfx, font, lockedMsgs[lockedMsgIdx, 2], x + w / 2, y, w, Color.Red);
                    // Locked levels show only the message and skip the score list.
                    return;
                }
                else
                {
                    foreach (SingleHighScoreEntry entry in level.HighScores.Entries)
                    {
                        // Unused slots are skipped without moving y, so used entries stack with no
                        // gaps.
                        if (entry.isUsed)
                        {
                            Color cMainText = entry.GetMedalColor();
                            int extraY = 0;

                            if (entry.JustSet)
                            {
                                // Alternates every 256 timer units: timer 100 gives 0 and white,
                                // timer 300 gives 1 and the medal colour.
                                cMainText = ((int)(timer / 256) % 2) == 0 ? Color.White : cMainText;
                                // timer / 64 mod 4 steps 0,1,2,3; mapping 3 to 1 and subtracting 1
                                // gives -1,0,1,0, a one-pixel bob up and down.
                                extraY = (int)(timer / 64) % 4;
                                if (extraY == 3) extraY = 1;
                                extraY -= 1;
                            }

                            // Row 0 of the medal sheet holds the medal icons at 16 px steps chosen
                            // by Medal; the four calls below draw the flags from row 1.
                            Spr.Do(gfx, medalTex, (int)entry.Medal * 16, 0, 16, 16, x + 8, y + 22 + extraY, Color.White);
                            // Each flag uses its own icon at x 0, 16, 32 or 48 when set and the
                            // icon at x 64 when not, placed 16 px apart from w - 72.
                            Spr.Do(gfx, medalTex, entry.IsGlared ? 0 : 64, 16, 16, 16, x + w - 80 + 8, y + 22 + extraY, Color.White);
                            Spr.Do(gfx, medalTex, entry.IsWiggled ? 16 : 64, 16, 16, 16, x + w - 64 + 8, y + 22 + extraY, Color.White);
                            Spr.Do(gfx, medalTex, entry.IsSpedUp ? 32 : 64, 16, 16, 16, x + w - 48 + 8, y + 22 + extraY, Color.White);
                            Spr.Do(gfx, medalTex, entry.IsChameleoned ? 48 : 64, 16, 16, 16, x + w - 32 + 8, y + 22 + extraY, Color.White);
                            string visibleName = entry.NeatName;
                            Txt.DoC(gfx, font, visibleName, x + w / 2, y + extraY, w, cMainText);
                            // Six pixels less than a full line tucks the lives line close under
                            // the name.
                            y += font.LineSpacing - 6;

                            string lifeString;
                            // At 100 the lives count is shown, singular for exactly one ("1 life
                            // left", "3 lives left"); otherwise e.g. "Got to 42%".
                            if (entry.ProgressFarthest == 100)
                            {
                                lifeString = entry.LivesLeft.ToString();
                                lifeString += entry.LivesLeft != 1 ? " lives left" : " life left";
                            }
                            else
                            {
                                lifeString = "Got to " + entry.ProgressFarthest + "%";
                            }
                            Txt.DoC(gfx, smallFont, lifeString, x + w / 2, y + extraY, w, cMainText);
                            y += smallFont.LineSpacing;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Caller fills the public fields before Render; HighScoreToEditIdx picks the congratulation
    /// and must be 0, 1 or 2.
    /// </summary>
    public class HighScoreEdit : Base
    {
        private string[] congratulations = new string[] { "A new High Score!", "2nd place!", "3rd place!" };

        public Level LevelToShow;
        public SingleHighScoreEntry HighScoreToEdit;
        public int HighScoreToEditIdx;
        public string LastEnteredName;

        Rectangle bounds;
        SpriteFont font;

        public HighScoreEdit(Assets assets, string name, Rectangle bounds) : base(assets, name)
        {
            this.bounds = bounds;
            font = assets.Font("debug");
        }

        public override void Render(Gfx.Data gfx)
        {
            base.Render(gfx);

            // Three lines centred at x 240, one LineSpacing apart, starting 13 px above bounds.Y;
            // the last shows the name as typed so far.
            Txt.DoC(gfx, font, congratulations[HighScoreToEditIdx], 240, bounds.Y - 13, bounds.Width, Color.White);
            Txt.DoC(gfx, font, "Please enter your name:", 240, bounds.Y + font.LineSpacing - 13, bounds.Width, Color.White);
            Txt.DoC(gfx, font, HighScoreToEdit.VisibleName, 240, bounds.Y + font.LineSpacing * 2 - 13, bounds.Width, Color.White);
        }
    }

    public class CogToQuitToMainMenu : Cog
    {
        Gamestates.IngamePause ingamePause;

        public CogToQuitToMainMenu(Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, Gamestates.IngamePause ingamePause)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.ingamePause = ingamePause;
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            // Acts only while input is allowed and this cog is selected; the base update still
            // runs every frame.
            if (isInputable && IsSelected)
            {
                if (update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept))
                {
                    ingamePause.QuitToMainMenu();
                }
            }

            base.Update(update, isInputable);
        }
    }

    public class CogRestartLevel : Cog
    {
        Gamestates.IngamePause ingamePause;

        public CogRestartLevel(Assets assets, string name, string texName, int x, int y, int w, string text, bool isIconLeft, Gamestates.IngamePause ingamePause)
            : base(assets, name, texName, x, y, w, text, isIconLeft)
        {
            this.ingamePause = ingamePause;
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            if (isInputable && IsSelected)
            {
                if (update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept))
                {
                    // The OnAccepted listener runs with OnAcceptedData before the restart, so it
                    // sees the level as it was before RestartLevel.
                    if (OnAccepted != null)
                    {
                        OnAccepted(OnAcceptedData);
                    }
                    ingamePause.RestartLevel();
                }
            }

            base.Update(update, isInputable);
        }
    }
}
