/*
 * Provides an in-game level editor driven by mouse and keyboard. Init must run after construction
 * and before Update, because Update calls into the level and the PlayingGame that Init stores.
 * Each Update lets the left mouse button paint the selected tile under the cursor and the right
 * button pick up the tile there. It then reads key edges to change the selected tile, toggle
 * pause, collision or test mode, register a collision, pass a checkpoint, or export every level's
 * river plan rows as generated C# source.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using IxviLix.Data;
using IxviLix.Gfx;
using System.IO;
using IxviLix.Gameplay;
using IxviLix.Plans;
using IxviLix.Gamestates;

namespace IxviLix.Debug
{
    public class Editor
    {
        public bool IsPaused = true;

        Level level;
        PlayingGame playingGame;

        int currentTile = 1;
        Assets assets;

        Point m = Point.Zero;
        Texture2D tileTex;
        Point screen = Point.Zero;
        int screenScale;
        bool mouseValid;
        bool isColliding = true;

        KeyboardState keyOld;
        KeyboardState keyNew;

        Vector2 mouseTile;

        public Editor(Gfx.Data gfx, Assets assets)
        {
            this.assets = assets;
            screen.X = gfx.W;
            screen.Y = gfx.H;
            screenScale = gfx.Scale;
        }
        
        public void Init(Level level, PlayingGame playingGame)
        {
            this.level = level;
            this.playingGame = playingGame;
            playingGame.Debug_setPause(IsPaused);
            tileTex = level.Plans.Tileset.Tex;                       
            // Both key snapshots start empty, so a key already held when Init runs reads as
            // pressed on the first Update.
            keyNew = keyOld = new KeyboardState();
        }

        void UpdateKeys()
        {
            keyOld = keyNew;
            keyNew = Keyboard.GetState();
        }

        /// <summary>
        /// An edge test between the two snapshots; it relies on UpdateKeys running once per Update
        /// before these checks.
        /// </summary>
        bool IsPressed(Keys key)
        {
            return (keyOld.IsKeyUp(key) && keyNew.IsKeyDown(key));
        }

        public void Update(Update update, StateMngr stateMngr)
        {
            // Get mouse co-ords
            MouseState mouseState = Mouse.GetState();
            m.X = mouseState.X;
            m.Y = mouseState.Y;
            // The valid area is the screen size times 16 times the scale, in pixels. With W 20 and
            // Scale 2, the X limit is 640.
            mouseValid = m.X >= 0 && m.X < (screen.X * 16) * screenScale && m.Y >= 0 && m.Y < (screen.Y * 16) * screenScale;

            if (mouseValid)
            {
                mouseTile = playingGame.Debug_getTilePosAtMouse(m);

                // A tile position of zero is treated as no tile under the cursor, so nothing is
                // painted or picked there.
                if (mouseTile != Vector2.Zero)
                {
                    if (mouseState.LeftButton == ButtonState.Pressed)
                    {
                        playingGame.Debug_setTileAtMouse(m, currentTile);
                    }
                    else if (mouseState.RightButton == ButtonState.Pressed)
                    {
                        currentTile = playingGame.Debug_getTileAtMouse(m);
                    }
                }
            }

            UpdateKeys();

            if (IsPressed(Keys.P))
            {
                IsPaused = !IsPaused;
                playingGame.Debug_setPause(IsPaused);
            }

            if (IsPressed(Keys.D1))
            {
                currentTile = 1;
            }

            if (IsPressed(Keys.D2))
            {
                currentTile = 2;
            }

            if (IsPressed(Keys.D3))
            {
                currentTile = 3;
            }

            if (IsPressed(Keys.D4))
            {
                currentTile = 4;
            }

            if (IsPressed(Keys.D5))
            {
                currentTile = 5;
            }

            if (IsPressed(Keys.D6))
            {
                currentTile = 6;
            }

            if (IsPressed(Keys.D7))
            {
                currentTile = 7;
            }

            if (IsPressed(Keys.D8))
            {
                currentTile = 8;
            }

            if (IsPressed(Keys.D9))
            {
                currentTile = 9;
            }

            if (IsPressed(Keys.D0))
            {
                // The 0 key selects tile 10, following 1 to 9 in keyboard order.
                currentTile = 10;
            }

            // The bracket keys step the selection by one; nothing here limits its range.
            if (IsPressed(Keys.OemOpenBrackets))
            {
                currentTile--;
            }

            if (IsPressed(Keys.OemCloseBrackets))
            {
                currentTile++;
            }

            if (IsPressed(Keys.R))
            {
                playingGame.RegisterCollision();
            }

            if (IsPressed(Keys.C))
            {
                playingGame.CheckpointPassed(true);
            }

            if (IsPressed(Keys.F12))
            {
                SaveLevels();
            }

            if (IsPressed(Keys.F9))
            {
                isColliding = !isColliding;
                // The flag is kept here and mirrored to the plans, so the next press toggles from
                // the value last set.
                level.Plans.Debug_isColliding = isColliding;
            }

            if (IsPressed(Keys.F8))
            {
                level.Plans.Debug_isTestMode = !level.Plans.Debug_isTestMode;
            }
        }

        public void Render(Gfx.Data gfx)
        {
        }

        void SaveLevels()
        {
            string path = @"C:\Users\Belrenex Games\Documents\Visual Studio 2008\Projects\ValteVan\BelrenexBounce\Plans\Exports\plan_collisions.cs";

            // Writes a C# source file that declares one class holding a static string array per
            // level. The using block closes the writer even if a write throws.
            using (TextWriter tw = new StreamWriter(path))
            {
                tw.WriteLine("using System;");
                tw.WriteLine("using System.Collections.Generic;");
                tw.WriteLine("using System.Linq;");
                tw.WriteLine("using System.Text;");
                tw.WriteLine("");
                tw.WriteLine("namespace IxviLix.Plans.Exports");
                tw.WriteLine("{");
                tw.WriteLine("	public class plan_collisions");
                tw.WriteLine("	{");

                foreach (Level level in playingGame.Levels)
                {
                    SaveLevel(tw, level);
                }

                tw.WriteLine("	}");
                tw.WriteLine("}");
            }
        }

        void SaveLevel(TextWriter tw, Level level)
        {
            // The array's field name comes from the level's save struct name, so that name must be
            // a valid C# identifier.
            tw.WriteLine("		public static string [] " + level.Debug_SaveStructName + " = new string []");
            tw.WriteLine("		{");

            // Each river plan adds rows 0 and 1, each wrapped in a verbatim string literal with a
            // trailing comma; three plans give six entries.
            foreach (RiverPlan plan in level.Plans.RiverPlans)
            {
                tw.Write("			@\"");
                tw.Write(plan.GetRow(0));
                tw.WriteLine("\",");
                tw.Write("			@\"");
                tw.Write(plan.GetRow(1));
                tw.WriteLine("\",");
            }

            tw.WriteLine("		};");
            tw.WriteLine("");
        }
    }
}
