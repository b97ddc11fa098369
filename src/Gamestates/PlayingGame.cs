/*
 * Runs one play of a level as a state machine: a cutscene, optional tutorial messages, active
 * play, then a run of failure or victory messages that ends by handing the level and score to the
 * front end behind the stage curtains. SetLevelToPlay must pick the level before Init or Reinit
 * starts it, and Update must be called each frame with the shared StateMngr, whose curtains and
 * in-game pause gate most steps. The level gets this instance in its Update, and the public
 * callbacks below drive lives, messages and river checkpoints. A non-null editor turns off
 * failing, success and tutorials.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Audio = IxviLix.BelrenexGame.Data.Audio;
using IxviLix.Data;
using IxviLix.Gameplay;
using IxviLix.Gfx;
using IxviLix.Menu;
using IxviLix.Debug;
using IxviLix.Engine;


namespace IxviLix.Gamestates
{

    public class PlayingGame
    {
        public bool IsActive;

        /// <summary>
        /// Phase of the play that Update dispatches on; only Init, TutorialShow, RegisterCollision
        /// and the cutscene, tutorial and playing updates change it.
        /// </summary>
        enum States
        {
            Cutscene,
            TutorialMessage,
            Playing,
            Fail,
            Success
        }



        States state = States.Cutscene;
        Gfx.Assets assets;
        Target myTarget;
        Level currentLevel;
        /// <summary>
        /// Created only when the app runs as editor; the rest of the class treats a non-null value
        /// as the editor switch.
        /// </summary>
        Editor debug_editor;
        bool debug_isPaused;
        CharacterMessage charMsg;
        CutsceneMngr cutsceneMngr;
        Osd osd;
        Tutorial tutorial;
        /// <summary>
        /// While set, osdProgress keeps its last value instead of following the first river's
        /// kitten; PauseOsdProgress sets it and a retry in RegisterCollision clears it.
        /// </summary>
        bool isOsdProgressPaused;
        int osdProgress;
        /// <summary>
        /// Index of the next row of the victory or game-over text; both end sequences share it and
        /// are entered with it reset to zero.
        /// </summary>
        int successMsgIdx;
        /// <summary>
        /// Init does not reset this, so death messages carry on from where the previous play
        /// stopped.
        /// </summary>
        int deathMsgIdx;
        /// <summary>
        /// Modifier flags kept from the last Init so Reinit can replay them and the final score can
        /// be computed with them.
        /// </summary>
        bool isGlared;
        bool isWiggled;
        bool isSpedUp;
        bool isChameleon;

        Audio audio;

        public List<Level> Levels = new List<Level>();

        /// <summary>
        /// Shown one per lost life in this order, wrapping back to the first; embedded line breaks
        /// split a message over lines.
        /// </summary>
        string[] deathText = new string[]{
            "Protect the kittens!",
            "You can do it!",
            "Don't worry, they\nlove the adventure!",
            "Well, that was just embarrassing.",
            "You're getting better!",
            "Have another go!",
            "Dodge everything!",
            "Get those three\nto the end!",
            "Stay sharp!",
            "Snake?\nSnaaaaaaaaaaaaaaaake?",
            "We're all\nrooting for you!",
            "Nooooooooooo!",
            "Don't worry, the\nnose bruises will heal!",
            "We need a hero!",
            "Come on, don't\nlet the side down!",
            "Keep up with\nfurry rescue!",
            "I'm sure you're\nimproving!",
            "Ouch, bet that hurt!",
            "If at first you\ndon't succeed...",
            "Do it for kittens\neverywhere!",
            "That looked painful...",
            "What a face-plant!"
        };

        /// <summary>
        /// While set, Update skips states and character messages but still animates the tileset and
        /// runs the editor.
        /// </summary>
        public void Debug_setPause(bool isPaused)
        {
            debug_isPaused = isPaused;
        }
        /// <summary>
        /// These forward to the current level, so SetLevelToPlay must have been called first.
        /// </summary>
        public Vector2 Debug_getTilePosAtMouse(Point m)
        {
            return currentLevel.Debug_getTilePosAtMouse(m);
        }

        public int Debug_getTileAtMouse(Point m)
        {
            return currentLevel.Debug_getTileAtMouse(m);
        }

        public void Debug_setTileAtMouse(Point m, int tile)
        {
            currentLevel.Debug_setTileAtMouse(m, tile);
        }

        /// <summary>
        /// Only level index 0 gets the tutorial. JustSet is cleared on every used entry of every
        /// level, so no earlier entry keeps that mark into the new play.
        /// </summary>
        public void SetLevelToPlay(Level level)
        {
            currentLevel = level;
            tutorial.IsOn = level.Idx == 0;

            foreach (Level l in Levels)
            {
                if (l.HighScores != null)
                {
                    foreach (SingleHighScoreEntry entry in l.HighScores.Entries)
                    {
                        if (entry.isUsed && entry.JustSet)
                        {
                            entry.JustSet = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Levels is filled here by LevelConstructor.Do, so the list is ready before any
        /// SetLevelToPlay.
        /// </summary>
        public PlayingGame(Gfx.Data gfx, Gfx.Assets assets, LoadSaveMngr saveMngr, Audio audio)
        {
            this.assets = assets;
            this.audio = audio;

            myTarget = new Target(gfx, gfx.W * 16, gfx.H * 16, false);
            LevelConstructor.Do(gfx, assets, audio, Levels, saveMngr);
            charMsg = new CharacterMessage(gfx, assets, audio);
            osd = new Osd(gfx, assets);
            cutsceneMngr = new CutsceneMngr(gfx, assets, charMsg);
            tutorial = new Tutorial(gfx, assets, charMsg);
            if (BaseApp.IsEditor)
                debug_editor = new Editor(gfx, assets);
        }

        /// <summary>
        /// Restarts the current level with the modifiers from the last Init.
        /// </summary>
        public void Reinit()
        {
            Init(isGlared, isWiggled, isSpedUp, isChameleon);
        }

        /// <summary>
        /// isFaster passes a factor of 2 to the level instead of 1. Each start goes to Cutscene
        /// with the intro queued and the OSD progress at zero and unpaused.
        /// </summary>
        public void Init(bool isGlared, bool isWiggled, bool isFaster, bool isChameleon)
        {
            this.isGlared = isGlared;
            this.isWiggled = isWiggled;
            isSpedUp = isFaster;
            this.isChameleon = isChameleon;

            currentLevel.Init(isFaster ? 2 : 1);
            charMsg.Init();
            cutsceneMngr.Init();
            osd.Init(currentLevel);
            tutorial.Init();
            isOsdProgressPaused = false;
            osdProgress = 0;
            cutsceneMngr.Show("intro");
            State = States.Cutscene;

            if (debug_editor != null)
            {
                debug_editor.Init(currentLevel, this);
            }

            audio.PlayMusic(currentLevel.MusicIdx);
            audio.PlaySfx("game_kit_start");
        }

        /// <summary>
        /// Does nothing in the editor or with the tutorial off, so levels can call it whenever a
        /// message is due.
        /// </summary>
        public void TutorialShow(int msgIdx)
        {
            if (debug_editor == null && tutorial.IsOn)
            {
                tutorial.Show(msgIdx);
                State = States.TutorialMessage;
            }
        }

        /// <summary>
        /// Nothing runs while inactive. The tileset keeps animating under the debug pause but stops
        /// under the in-game pause. A MenuActivate press with the curtains hidden opens the pause
        /// instead of advancing the state that frame. charMsg updates in every unpaused frame,
        /// whatever the state.
        /// </summary>
        public void Update(Update update, StateMngr stateMngr)
        {
            if (IsActive)
            {
                bool isStageCurtainVisible = stateMngr.StageCurtains.IsVisible;
                bool isIngamePauseActive = stateMngr.IngamePause.IsActive;

                if (debug_editor != null && !isStageCurtainVisible)
                {
                    debug_editor.Update(update, stateMngr);
                }

                if (!isIngamePauseActive)
                {
                    currentLevel.Plans.Tileset.Update();
                }

                if (!isIngamePauseActive && !debug_isPaused)
                {
                    if (!isStageCurtainVisible && update.Input.Main.IsPressed(UserInput.Inputs.MenuActivate))
                    {
                        stateMngr.IngamePause.Show();
                    }
                    else
                    {
                        switch (State)
                        {
                            case States.Cutscene:
                                UpdateCutscene(update, stateMngr);
                                break;
                            case States.TutorialMessage:
                                UpdateTutorialMessage(update, stateMngr);
                                break;
                            case States.Playing:
                                UpdatePlaying(update, stateMngr);
                                break;
                            case States.Fail:
                                UpdateFail(update, stateMngr);
                                break;
                            case States.Success:
                                UpdateSuccess(update, stateMngr);
                                break;
                        }
                    }
                    charMsg.Update(update);
                }
            }
        }

        /// <summary>
        /// Waits while the curtains show, then runs the cutscene until it stops running and play
        /// begins.
        /// </summary>
        private void UpdateCutscene(Update update, StateMngr stateMngr)
        {
            if (stateMngr.StageCurtains.IsVisible)
            {
                return;
            }

            cutsceneMngr.Update(update);
            if (!cutsceneMngr.IsRunning)
            {
                State = States.Playing;
            }

        }
        private void UpdateTutorialMessage(Update update, StateMngr stateMngr)
        {
            if (stateMngr.StageCurtains.IsVisible)
            {
                return;
            }

            tutorial.Update(update);
            if (tutorial.IsClosed)
            {
                State = States.Playing;
            }
        }

        /// <summary>
        /// A visible character message freezes the level: MenuSkip closes it once fully open, and
        /// nothing else updates until it is closed. Rivers[0] must exist, since its kitten's
        /// progress feeds the OSD.
        /// </summary>
        private void UpdatePlaying(Update update, StateMngr stateMngr)
        {
            if (stateMngr.StageCurtains.IsVisible)
            {
                return;
            }

            if (!charMsg.IsClosed)
            {
                if (charMsg.IsFullyOpen && update.Input.Main.IsPressed(UserInput.Inputs.MenuSkip))
                {
                    charMsg.Close();
                }
                return;
            }

            if (!isOsdProgressPaused)
            {
                osdProgress = currentLevel.Rivers[0].Kitten.Progress;
            }
            osd.Update(update, osdProgress);
            currentLevel.Update(update, this);


            // In the editor a completed level does not end the play.
            if (currentLevel.IsComplete && debug_editor == null)
            {
                successMsgIdx = 0;
                State = States.Success;
            }
        }

        /// <summary>
        /// Shows each GameOverText row in turn: the first opens the message with column 1 as
        /// SetContent's second argument, later rows only replace the text. With 3 rows: open row 0
        /// (index 1), skip to row 1 (2), skip to row 2 (3), skip again closes since the index
        /// equals 3; the closed message then has no row left, so the curtains close. An empty table
        /// closes the curtains at once.
        /// </summary>
        private void UpdateFail(Update update, StateMngr stateMngr)
        {
            if (charMsg.IsClosed && !stateMngr.StageCurtains.IsVisible)
            {
                if (successMsgIdx < currentLevel.Plans.GameOverText.GetLength(0))
                {
                    charMsg.SetContent(currentLevel.Plans.GameOverText[successMsgIdx, 0], currentLevel.Plans.GameOverText[successMsgIdx, 1]);
                    charMsg.Open();
                    successMsgIdx++;
                }
                else
                {
                    stateMngr.StageCurtains.Close();
                }
            }

            if (charMsg.IsFullyOpen && update.Input.Main.IsPressed(UserInput.Inputs.MenuSkip))
            {
                if (successMsgIdx == currentLevel.Plans.GameOverText.GetLength(0))
                {
                    charMsg.Close();
                }
                else
                {
                    charMsg.UpdateContent(currentLevel.Plans.GameOverText[successMsgIdx, 0]);
                    successMsgIdx++;
                }
            }

            // Fully closed curtains hide the switch to the front end, which gets the level and
            // score; reopening them reveals the front end.
            if (stateMngr.StageCurtains.IsClosed)
            {
                stateMngr.FrontEnd.InitFromLevel(currentLevel, osd.GetRecentScore(isGlared, isWiggled, isSpedUp, isChameleon));
                stateMngr.FrontEnd.IsActive = true;
                IsActive = false;
                stateMngr.StageCurtains.Open();
            }
        }

        /// <summary>
        /// Same sequence as UpdateFail but over VictoryText, and music index 6 starts when the
        /// message opens.
        /// </summary>
        private void UpdateSuccess(Update update, StateMngr stateMngr)
        {
            if (charMsg.IsClosed && !stateMngr.StageCurtains.IsVisible)
            {
                if (successMsgIdx < currentLevel.Plans.VictoryText.GetLength(0))
                {
                    charMsg.SetContent(currentLevel.Plans.VictoryText[successMsgIdx, 0], currentLevel.Plans.VictoryText[successMsgIdx, 1]);
                    charMsg.Open();
                    successMsgIdx++;
                    audio.PlayMusic(6);
                }
                else
                {
                    stateMngr.StageCurtains.Close();
                }
            }

            if (charMsg.IsFullyOpen && update.Input.Main.IsPressed(UserInput.Inputs.MenuSkip))
            {
                if (successMsgIdx == currentLevel.Plans.VictoryText.GetLength(0))
                {
                    charMsg.Close();
                }
                else
                {
                    charMsg.UpdateContent(currentLevel.Plans.VictoryText[successMsgIdx, 0]);
                    successMsgIdx++;
                }
            }

            if (stateMngr.StageCurtains.IsClosed)
            {
                stateMngr.FrontEnd.InitFromLevel(currentLevel, osd.GetRecentScore(isGlared, isWiggled, isSpedUp, isChameleon));
                stateMngr.FrontEnd.IsActive = true;
                IsActive = false;
                stateMngr.StageCurtains.Open();
            }
        }

        /// <summary>
        /// Draw order sets the layering: OSD background, level, OSD main, cutscene, editor, then
        /// the character message last.
        /// </summary>
        public void Render(Gfx.Data gfx)
        {
            if (!IsActive)
            {
                return;
            }

            osd.RenderBackground(gfx);
            currentLevel.Render(gfx);
            osd.RenderMain(gfx);

            cutsceneMngr.Render(gfx);

            if (debug_editor != null)
            {
                debug_editor.Render(gfx);
            }

            charMsg.Render(gfx);
        }

        /// <summary>
        /// Freezes the OSD progress at its current value until RegisterCollision resumes it.
        /// </summary>
        public void PauseOsdProgress()
        {
            audio.PlaySfx("game_kit_crash");
            isOsdProgressPaused = true;
        }

        /// <summary>
        /// Collisions are ignored once failing. Lives go below zero before failing: with LivesLeft
        /// 1, the first hit leaves 0 and retries from the checkpoint, the second leaves -1 and
        /// fails. In the editor the count still drops but the state never becomes Fail.
        /// </summary>
        public void RegisterCollision()
        {
            if (State == States.Fail)
            {
                return;
            }

            osd.LivesLeft--;
            if (osd.LivesLeft >= 0)
            {
                foreach (River river in currentLevel.Rivers)
                {
                    river.GoBackToCheckpoint();
                }
                isOsdProgressPaused = false;
                charMsg.SetContent(deathText[deathMsgIdx], "comp_char");
                charMsg.Open();
                deathMsgIdx++;
                if (deathMsgIdx >= deathText.Length)
                {
                    deathMsgIdx = 0;
                }

                audio.PlaySfx("game_kit_start");
            }
            else
            {
                if (debug_editor == null)
                {
                    successMsgIdx = 0;
                    State = States.Fail;
                }
            }
        }

        /// <summary>
        /// isDebug lets the editor force a checkpoint; otherwise the editor only plays the sound.
        /// </summary>
        public void CheckpointPassed(bool isDebug)
        {
            audio.PlaySfx("game_flag");

            // The checkpoint counts only when every river's kitten is still Playing, so all
            // rivers advance together.
            if (debug_editor == null || isDebug)
            {
                bool allWatered = true;
                foreach (River river in currentLevel.Rivers)
                {
                    if (river.KittenState != Kitten.States.Playing)
                    {
                        allWatered = false;
                    }
                }

                if (allWatered)
                {
                    foreach (River river in currentLevel.Rivers)
                    {
                        river.CheckpointPassed();
                    }
                }
            }
        }

        /// <summary>
        /// In the editor only the horn plays and rivers are never pre-completed.
        /// </summary>
        public void DoKittenPreCompleted()
        {
            audio.PlaySfx("boat_horn");

            // As with checkpoints, the pre-completion step applies only once every kitten is
            // still Playing.
            if (debug_editor == null)
            {
                bool allWatered = true;
                foreach (River river in currentLevel.Rivers)
                {
                    if (river.KittenState != Kitten.States.Playing)
                    {
                        allWatered = false;
                    }
                }

                if (allWatered)
                {
                    foreach (River river in currentLevel.Rivers)
                    {
                        river.KittenPreCompleted();
                    }
                }
            }
        }

        private States State
        {
            get { return state; }
            set { state = value; }
        }
    }
}
