/*
 * Simulates and draws one kitten, chosen by index 0 to 2, on a scrolling river. Each tick Update
 * advances animation, then asks River for two collision codes ahead of the kitten. From these it
 * moves the camera, sets speed, enters collision, reports checkpoints, completion and tutorials to
 * PlayingGame, and applies lane toggles from the kitten's button. Reset must run before play,
 * since it is what places the kitten; ResetToLastCheckpoint restores the snapshot that
 * CheckpointPassed records. Render draws splashes, hat, paws and head from the state
 * UpdateAnimations refreshes each tick.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame;
using IxviLix.Gamestates;
using IxviLix.Gfx;
using IxviLix.Utils;
using IxviLix.Data;

namespace IxviLix.Gameplay
{
    public class Kitten
    {
        /// <summary>
        /// Capacity of the splash ring buffer in splashData; once full, the oldest entry is
        /// overwritten.
        /// </summary>
        private const int splashMax = 20;

        public enum States
        {
            Playing,
            Collided,
            GameOver,
            PreCompleted,
            Completed
        }

        private States state;
        /// <summary>
        /// Counts ticks since the last assignment to State; lastTutMsg is the highest tutorial
        /// index shown so far, with -1 meaning none.
        /// </summary>
        private int stateTimer;
        private int lastTutMsg;

        public int CameraProgress;
        public int Speed;

        /// <summary>
        /// Assigning State, even to the same value, restarts stateTimer, which the 120-tick and
        /// 60-tick timings in Update rely on.
        /// </summary>
        public States State
        {
            get { return state; }
            set
            {
                state = value;
                stateTimer = 0;
            }
        }

        /// <summary>
        /// Pixel distance along the river at the kitten itself: camera scroll plus the kitten's
        /// tile column times 16. For example, camera 100 with column 3 gives 148.
        /// </summary>
        public int Progress
        {
            get { return this.CameraProgress + this.kittenPos.X * 16; }
        }

        /// <summary>
        /// requestAtTop flips on each button press; isAtTop only follows once AttemptKittenMove
        /// finds the other lane free, so a blocked request stays pending.
        /// </summary>
        private bool isAtTop = true;
        private bool requestAtTop = true;

        private int playerIdx;

        private BelrenexGame.Data.Audio audio;
        /// <summary>
        /// Input that toggles this kitten's lane, picked in the constructor from the kitten index.
        /// </summary>
        private UserInput.Inputs button;

        /// <summary>
        /// Positions are in 16-pixel tiles. initialKittenPos is the top-lane spot, and the bottom
        /// lane is one tile lower.
        /// </summary>
        private Point initialKittenPos;
        private Point kittenPos;

        public Color tint;
        public bool IsVisible = true;

        /// <summary>
        /// Snapshot taken by CheckpointPassed and restored by ResetToLastCheckpoint; checkpointIdx
        /// is the tile index of the last recorded checkpoint.
        /// </summary>
        private int checkpointIdx;
        private int CheckpointProgress;
        private int CheckpointSpeed;
        private bool CheckpointIsAtTop;

        private Texture2D texHat;

        private Texture2D texBlink;
        private Texture2D texHeadF;
        private Texture2D texHit;
        private Texture2D texPaw;

        private Texture2D texHeadToUse;

        private Texture2D texSplash;

        /// <summary>
        /// Bob phases run from 0 to bobMax and grow by Speed each tick. Render shifts the head or a
        /// paw down one pixel during half of each cycle.
        /// </summary>
        private int headbob;
        private int bobMax = 36;
        private int pawbob;
        private int pawbob2;

        private Texture2D texExclaim;
        private bool showExclaim;

        /// <summary>
        /// One row per splash: world x, screen y, animation frame (0 to 5) and frame timer.
        /// </summary>
        private int[,] splashData = new int[splashMax, 4];
        private int splashReleaseTimer;
        private int splashHeight;
        private int nextSplash;
        private int splashCount;

        /// <summary>
        /// Rows are indexed by the pose chosen in Render. Each row holds x,y for the first paw,
        /// then x,y for the second paw, relative to the sprite origin.
        /// </summary>
        private int[,] pawOffsets = new int[,] {
            { 22, 15, 22, 20 }, // F
            { 21, 22, 16, 27 }, // L
            { 16, 8, 21, 13 },  // R
            { 16, 8, 16, 27 }   // U
        };

        private Texture2D texHeadD;
        private Texture2D texBelly;
        private Texture2D texPawD;

        /// <summary>
        /// The index selects the button, the head and paw textures, and a starting head phase of 0,
        /// 12 or 24 (thirds of bobMax 36), so the kittens bob out of step. The offset is stored
        /// only as the starting tile; the kitten is placed there by Reset.
        /// </summary>
        public Kitten(int idx, Point offset, Gfx.Data gfx, Assets assets, BelrenexGame.Data.Audio audio)
        {
            this.audio = audio;
            this.playerIdx = idx;
            this.speedMod = 1;
            switch (idx)
            {
                case 0:
                    this.button = UserInput.Inputs.KittenTop;
                    this.headbob = 0;
                    this.texHeadF = assets.Tex("anim/cat0_headf");
                    this.texBlink = assets.Tex("anim/cat0_headb");
                    this.texHit = assets.Tex("anim/cat0_headh");
                    this.texPaw = assets.Tex("anim/cat0_paw");
                    break;
                case 1:
                    this.button = UserInput.Inputs.KittenMiddle;
                    this.headbob = bobMax / 3;
                    this.texHeadF = assets.Tex("anim/cat1_headf");
                    this.texBlink = assets.Tex("anim/cat1_headb");
                    this.texHit = assets.Tex("anim/cat1_headh");
                    this.texPaw = assets.Tex("anim/cat1_paw");
                    break;
                case 2:
                    this.button = UserInput.Inputs.KittenBottom;
                    this.headbob = bobMax * 2 / 3;
                    this.texHeadF = assets.Tex("anim/cat2_headf");
                    this.texBlink = assets.Tex("anim/cat2_headb");
                    this.texHit = assets.Tex("anim/cat2_headh");
                    this.texPaw = assets.Tex("anim/cat2_paw");
                    break;
            }

            this.tint = Color.White;

            this.texHat = assets.Tex("anim/hat_base_00");
            this.texExclaim = assets.Tex("anim/cat_exclaim");
            this.texSplash = assets.Tex("anim/splash");

            this.texHeadD = assets.Tex("anim/cat0_headd");
            this.texBelly = assets.Tex("anim/cat0_belly");
            this.texPawD = assets.Tex("anim/cat0_paw2");

            // For kitten 0 this gives pawbob 9 and pawbob2 13, so the paws trail the head in the
            // bob cycle and each other by 4.
            this.pawbob = this.headbob + bobMax / 4;
            this.pawbob2 = this.pawbob + 4;

            this.texHeadToUse = this.texHeadF;

            this.initialKittenPos = offset;
        }

        /// <summary>
        /// Multiplies Speed wherever the camera advances or the lookahead point is computed; it is
        /// 1 until Reset supplies a value.
        /// </summary>
        private int speedMod;

        /// <summary>
        /// Full restart. It places the kitten at its starting tile in the top lane and sets the
        /// checkpoint snapshot to these starting values, so a checkpoint reset before any
        /// checkpoint returns to the start.
        /// </summary>
        public void Reset(int speedMod)
        {
            this.speedMod = speedMod;
            this.kittenPos = this.initialKittenPos;
            this.isAtTop = true;
            this.requestAtTop = true;
            this.CameraProgress = 0;
            this.Speed = 1;
            this.State = States.Playing;
            this.checkpointIdx = 0;
            this.CheckpointProgress = this.CameraProgress;
            this.CheckpointSpeed = this.Speed;
            this.CheckpointIsAtTop = this.isAtTop;
            this.lastTutMsg = -1;
            this.splashHeight = this.kittenPos.Y * 16;
            this.splashCount = 0;
            this.splashReleaseTimer = 0;
            this.nextSplash = 0;
            this.texHeadToUse = this.texHeadF;
            this.showExclaim = false;
        }

        /// <summary>
        /// Restores the checkpoint snapshot and puts the kitten back in its starting column, in the
        /// saved lane. lastTutMsg and checkpointIdx are kept, so tutorials already shown and
        /// checkpoints already recorded are not raised again.
        /// </summary>
        public void ResetToLastCheckpoint()
        {
            this.State = States.Playing;
            this.CameraProgress = this.CheckpointProgress;
            this.Speed = this.CheckpointSpeed;
            this.isAtTop = this.requestAtTop = this.CheckpointIsAtTop;
            this.kittenPos.X = initialKittenPos.X;
            this.kittenPos.Y = initialKittenPos.Y;
            if (!this.isAtTop)
            {
                this.kittenPos.Y++;
            }
            this.splashHeight = this.kittenPos.Y * 16;
            this.splashCount = 0;
            this.splashReleaseTimer = 0;
            this.nextSplash = 0;
            this.texHeadToUse = this.texHeadF;
            this.showExclaim = false;
        }

        /// <summary>
        /// Pixels moved per tick; for example Speed 2 with speedMod 2 gives 4.
        /// </summary>
        private int GetModdedSpeed()
        {
            return this.Speed * this.speedMod;
        }

        /// <summary>
        /// State logic runs after the animation update. GameOver has no case, so in that state only
        /// animations advance.
        /// </summary>
        public void Update(Data.Update update, PlayingGame playingGame, River river)
        {
            this.stateTimer++;
            this.UpdateAnimations(river);

            switch (this.State)
            {
                case States.PreCompleted:
                case States.Completed:
                    // Moves at speed 1 for 120 ticks, then switches to Completed, which stands
                    // still; lane changes stay allowed meanwhile.
                    this.Speed = this.State == States.PreCompleted && this.stateTimer < 120 ? 1 : 0; // Creep a little before we end
                    this.CameraProgress += Speed;
                    if (this.stateTimer >= 120)
                    {
                        this.State = States.Completed;
                    }
                    if (update.Input.Main.IsPressed(this.button))
                    {
                        // Lane toggles still work during the end creep, but the move is still
                        // refused when the other lane reports a collision.
                        this.requestAtTop = !this.requestAtTop;
                    }
                    this.AttemptKittenMove(river, this.CameraProgress + kittenPos.X * 16 + this.GetModdedSpeed());
                    break;

                case States.Collided:
                    // After 60 ticks in Collided, RegisterCollision is called on every tick for as
                    // long as the state stays Collided.
                    if (this.stateTimer > 60)
                    {
                        playingGame.RegisterCollision();
                    }
                    break;

                case States.Playing:
                    // Pixel position the kitten will reach after this tick. For example, camera
                    // 100, column 3, Speed 2 and speedMod 1 give 150.
                    var progressHere = this.CameraProgress + kittenPos.X * 16 + this.GetModdedSpeed();
                    // River is not responsible for progress, but needs to know about moves
                    int res1;
                    int res2;
                    river.GetCollisionAt(progressHere, this.isAtTop, out res1, out res2);
                    // A 6 in either result ends the run here; this is checked before the other
                    // codes, so it wins over a speed or checkpoint code on the same spot.
                    if (res1 == 6 || res2 == 6)
                    {
                        // Snaps the camera down to a tile boundary; for example 100 + 2 = 102
                        // becomes 96.
                        this.CameraProgress = ((this.CameraProgress + this.GetModdedSpeed()) / 16) * 16;
                        this.State = States.Collided;
                        playingGame.PauseOsdProgress();
                    }
                    else if (res1 >= 0 && res2 >= 0)
                    {
                        this.CameraProgress += this.GetModdedSpeed();
                        if (res1 >= 1 && res1 <= 5)
                        {
                            this.Speed = res1;
                        }
                    }

                    // Re-checked because the collision branch above has just changed State. A
                    // colliding tick records no checkpoint or tutorial and makes no lane move.
                    if (this.State == States.Playing)
                    {
                        // Don't register checkpoint if collided
                        this.ProcessAnyCheckpoints(playingGame, res1, res2);
                        this.ProcessAnyTutorials(playingGame, res1, res2);
                        if (update.Input.Main.IsPressed(this.button))
                        {
                            this.requestAtTop = !this.requestAtTop;
                        }
                        // The lane change is tested at progressHere, which was computed before the
                        // camera advanced this tick.
                        this.AttemptKittenMove(river, progressHere);
                    }

                    break;
            }
        }

        /// <summary>
        /// Probes the opposite lane at the given point. The move happens only if neither result
        /// there is 6; otherwise the request stays pending and is retried each tick until the lane
        /// is free or the player toggles back.
        /// </summary>
        private void AttemptKittenMove(River river, int progress)
        {
            if (this.requestAtTop != this.isAtTop)
            {
                int res1;
                int res2;
                river.GetCollisionAt(progress, !this.isAtTop, out res1, out res2);
                if (res1 != 6 && res2 != 6)
                {
                    if (this.requestAtTop)
                    {
                        this.kittenPos.Y = this.initialKittenPos.Y;
                    }
                    else
                    {
                        this.kittenPos.Y = this.initialKittenPos.Y + 1;
                    }
                    this.isAtTop = this.requestAtTop;
                    this.audio.PlaySfx("game_kit_lanechange");
                }
            }
        }

        /// <summary>
        /// Saves the current camera, speed and lane. checkpointIdx becomes the tile under the
        /// kitten; for example Progress 330 gives 20.
        /// </summary>
        public void CheckpointPassed()
        {
            this.checkpointIdx = this.Progress / 16;
            this.CheckpointSpeed = this.Speed;
            this.CheckpointIsAtTop = this.isAtTop;
            this.CheckpointProgress = this.CameraProgress;
        }

        public void MarkPreCompleted()
        {
            this.State = States.PreCompleted;
        }

        public void Render(Gfx.Data gfx)
        {
            if (!this.IsVisible)
            {
                return;
            }

            Target target = gfx.CurrentTarget;

            // Draw splashes first and above water
            var idxSplash = this.splashCount - 1;
            if (idxSplash == -1)
            {
                idxSplash = 5;
            }
            for (var i = this.splashCount; i > 0; i--)
            {
                // The stored x is a world position, so subtracting the current Progress makes a
                // splash drift back across the screen as the kitten advances.
                Rectangle dest = new Rectangle(this.splashData[idxSplash, 0] - this.Progress, this.splashData[idxSplash, 1], 16, 16);
                Rectangle src = new Rectangle(this.splashData[idxSplash, 2] * 16, 0, 16, 16);
                target.Sprites.Batch.Draw(texSplash, dest, src, Color.White);
                
                idxSplash--;
                if (idxSplash == -1)
                {
                    idxSplash = 5;
                }
            }

            // Converts tiles to pixels; the sprite origin sits 8 pixels left of and 12 pixels
            // above the tile corner.
            var tx = (this.kittenPos.X * 16) - 8;
            var ty = (this.kittenPos.Y * 16) - 12;

            // Draw visible body
            Spr.Do(gfx, this.texHat, tx, ty, this.tint);

            // Draw headless paws
            int pose = 0; // Forwards
            // The hurt pose overrides the others. A pending lane change picks pose 1 (top lane,
            // down requested) or pose 2 (bottom lane, up requested).
            if (state == States.Collided)
            {
                pose = 3; // Hurt
            } else if (this.isAtTop && !this.requestAtTop)
            {
                pose = 1;
            } else if (!this.isAtTop && this.requestAtTop)
            {
                pose = 2;
            }
            // The head and both paws drop one pixel when their phase is at or past 18, half of
            // bobMax.
            var py1 = ty + (this.headbob < (this.bobMax / 2) ? 0 : 1);
            var py2 = py1 + (this.pawbob < (this.bobMax / 2) ? 0 : 1);
            Spr.Do(gfx, this.texPaw, tx + this.pawOffsets[pose, 0], py2 + this.pawOffsets[pose, 1], this.tint);
            // The second paw uses the opposite half of its cycle, so the two paws bob in
            // alternation.
            py2 = py1 + (this.pawbob2 >= (this.bobMax / 2) ? 0 : 1);
            Spr.Do(gfx, this.texPaw, tx + this.pawOffsets[pose, 2], py2 + this.pawOffsets[pose, 3], this.tint);

            // Draw head
            Spr.Do(gfx, this.texHeadToUse, tx, py1, this.tint);

            if (this.showExclaim)
            {
                Spr.Do(gfx, this.texExclaim, (tx + 10), ty - 15, Color.White);
            }
        }

        /// <summary>
        /// Runs every tick before the state logic, so head choice and the exclaim mark reflect the
        /// position at the start of the tick.
        /// </summary>
        private void UpdateAnimations(River river)
        {
            this.splashReleaseTimer++;
            // After the timer reaches 7 it keeps 1, so the first splash comes after 7 ticks and
            // the rest follow every 6 ticks.
            while (this.splashReleaseTimer > 6)
            {
                this.splashReleaseTimer -= 6;
                this.ReleaseSplash();
            }

            for (var i = 0; i < splashMax; i++)
            {
                // Frames advance until frame 5 and then stay there.
                if (this.splashData[i, 2] < 5)
                {
                    this.splashData[i, 3]++;
                    if (++this.splashData[i, 3] >= 30)
                    {
                        this.splashData[i, 3] = 0;
                        this.splashData[i, 2]++;
                    }
                }
            }

            // splashHeight moves one pixel per tick toward the current lane's pixel row and is
            // clamped so it never overshoots. A switch between lanes therefore takes 16 ticks to
            // settle.
            if (this.isAtTop)
            {
                this.splashHeight -= 1;
                if (this.splashHeight < (this.kittenPos.Y * 16))
                {
                    this.splashHeight = (this.kittenPos.Y * 16);
                }
            } else
            {
                this.splashHeight += 1;
                if (this.splashHeight > (this.kittenPos.Y * 16))
                {
                    this.splashHeight = (this.kittenPos.Y * 16);
                }
            }

            // Phases advance by the unmodded Speed, so bobbing stops when Speed is 0, as in
            // Completed. The wrap keeps each phase within 0 to bobMax.
            this.headbob += this.Speed;
            while (this.headbob > this.bobMax)
            {
                this.headbob -= this.bobMax;
            }

            this.pawbob += this.Speed;
            while (this.pawbob > this.bobMax)
            {
                this.pawbob -= this.bobMax;
            }

            this.pawbob2 += this.Speed;
            while (this.pawbob2 > this.bobMax)
            {
                this.pawbob2 -= this.bobMax;
            }
            
            // The wider lookahead of 5 gives the blinking head, the narrower 4 raises the exclaim
            // mark, and Collided overrides both with the hit head.
            var isCloseToCollision = river.IsCollisionAhead(this.Progress, this.isAtTop, 5);
            this.texHeadToUse = isCloseToCollision ? texBlink : texHeadF;
            if (this.State == States.Collided)
            {
                this.texHeadToUse = this.texHit;
            }

            this.showExclaim = river.IsCollisionAhead(this.Progress, this.isAtTop, 4);
        }

        /// <summary>
        /// Writes at nextSplash, which wraps at splashMax, and caps splashCount at splashMax. The x
        /// is stored in world pixels and the y 10 pixels below splashHeight.
        /// </summary>
        private void ReleaseSplash()
        {
            this.splashData[this.nextSplash, 0] = (this.kittenPos.X * 16) + this.Progress;
            this.splashData[this.nextSplash, 1] = this.splashHeight + 10;
            this.splashData[this.nextSplash, 2] = 0;
            this.splashData[this.nextSplash, 3] = 0;
            this.nextSplash++;
            if (this.nextSplash >= splashMax)
            {
                this.nextSplash = 0;
            }
            this.splashCount++;
            if (this.splashCount >= splashMax)
            {
                this.splashCount = splashMax;
            }
        }

        /// <summary>
        /// Only kitten 0 reports checkpoints. A code 7 counts only when the kitten's tile is past
        /// checkpointIdx, so ticks spent on an already recorded tile do not report again.
        /// </summary>
        private void ProcessAnyCheckpoints(PlayingGame playingGame, int res1, int res2)
        {
            if (playerIdx == 0 && res1 == 7)
            {
                // Prevent just tiles
                if (this.Progress / 16 > this.checkpointIdx)
                {
                    playingGame.CheckpointPassed(false);
                }
            }
            
            // Any kitten that reads an 8 reports pre-completion to PlayingGame.
            if (res1 == 8)
            {
                playingGame.DoKittenPreCompleted();
            }
        }

        /// <summary>
        /// Only kitten 0 shows tutorials. Codes 9 to 16 map to tutorial 0 to 7; for example 11
        /// gives 2. Each is shown once and in increasing order, so a lower index reached after a
        /// higher one is ignored.
        /// </summary>
        private void ProcessAnyTutorials(PlayingGame playingGame, int res1, int res2)
        {
            if (playerIdx != 0)
            {
                return;
            }

            if (res1 >= 9 && res1 <= 16)
            {
                var tutIdx = res1 - 9;
                if (tutIdx > this.lastTutMsg)
                {
                    this.lastTutMsg = tutIdx;
                    playingGame.TutorialShow(tutIdx);
                }
            }
        }
    }
}
