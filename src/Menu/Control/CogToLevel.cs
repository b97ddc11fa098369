/*
 * A menu icon tied to one level. It spins while selected and starts the level on accept if the
 * unlock matching this control's Name is available. It shows the level's best medal or a lock
 * icon, and it tells a named high score table which level to show as the selection changes.
 * Availability is always checked through frontEnd.Unlocks using Name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Menu.Control
{
    public class CogToLevel : Control.Icon
    {
        float rotation;
        Gameplay.Level level;
        Gamestates.FrontEnd frontEnd;
        string hiScoreControlName;

        public CogToLevel(Gfx.Assets assets, string name, string texName, int x, int y, Gameplay.Level level, Gamestates.FrontEnd frontEnd, string hiScoreControlName)
            : base(assets, name, texName, x, y)
        {
            this.level = level;
            this.frontEnd = frontEnd;
            this.hiScoreControlName = hiScoreControlName;
        }

        public override void Update(Data.Update update, bool isInputable)
        {
            base.Update(update, isInputable);
            if (IsSelected)
            {
                // Rotation grows by 0.04 per update only while the icon is selected, and nothing
                // here resets it.
                rotation += 0.04f;
            }
        }

        public override void UpdateOpenActive(Data.Update update, bool isInputable)
        {
            if (IsSelected)
            {
                if (isInputable)
                {
                    // Accept does nothing without a level, and a locked level only plays the
                    // locked sound.
                    if (update.Input.Main.IsPressed(Data.UserInput.Inputs.MenuAccept) && level != null)
                    {
                        if (frontEnd.Unlocks.IsAvailable(Name))
                        {
                            ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_choose");
                            frontEnd.RequestLevel(level);
                        }
                        else
                        {
                            ParentDialog.DialogMngr.Audio.PlaySfx("menu_sel_locked");
                        }
                    }
                }
            }
        }
        public override void Render(Gfx.Data gfx)
        {
            base.Render(gfx);
            if (level != null && frontEnd.Unlocks.IsAvailable(Name))
            {
                if (level != null)
                {
                    // Only the first high score entry is checked. Its medal picks a 16-pixel-wide
                    // frame from the medals strip, drawn 8 pixels up and left so it centres on the
                    // icon.
                    var bestHiScore = level.HighScores.Entries[0];
                    if (bestHiScore.isUsed)
                    {
                        Utils.Spr.Do(gfx, assets.Tex("medals"), 16 * (int)bestHiScore.Medal, 0, 16, 16, Position.X - 8, Position.Y - 8, Color.White);
                    }
                }
            }
            else
            {
                // A null level also shows the lock icon.
                Utils.Spr.DoC(gfx, assets.Tex("level/locked"), Position.X, Position.Y, Color.White);
            }
        }

        protected override void SetHighlighted(bool isSelected)
        {
            base.SetHighlighted(isSelected);
            // The control named hiScoreControlName must be a HighScoreTable, or the cast throws.
            // Deselecting clears the table by passing null.
            HighScoreTable hst = (HighScoreTable)ParentDialog.Controls[hiScoreControlName];
            if (isSelected)
            {
                hst.SetLevelToShow(level, frontEnd.Unlocks.IsAvailable(Name));
            }
            else
            {
                hst.SetLevelToShow(null, frontEnd.Unlocks.IsAvailable(Name));
            }
        }
    }
}
