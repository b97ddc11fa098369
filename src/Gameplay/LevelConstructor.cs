/*
 * Builds the game's level list at startup by pairing each level's hand-written settings with its
 * map tables. Do calls one private builder per level in a fixed order and passes each a running
 * index plus the saved high scores at that index; the front-end level comes last and gets no
 * scores. Each builder fills a fresh Level's plan: tileset, horizon, name, dialogue rows, one
 * shared collision array and three render layers for each of three rivers. It then calls
 * PostInitLevels, which turns every river plan into a River object. All builders share the same
 * gfx, assets and audio objects passed into Do.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxviLix.Engine;
using IxviLix.Plans;
using IxviLix.Plans.Exports;
using IxviLix.Gfx;
using Audio = IxviLix.BelrenexGame.Data.Audio;



namespace IxviLix.Gameplay
{
    /// <summary>
    /// Constructs levels, where our level config will be integrated with onscreen art.
    /// It needs gfx, assets and audio.
    /// </summary>
    public class LevelConstructor
    {

        // --------------------------------------------------------------
        // -- Public
        // --------------------------------------------------------------

        public static void Do(Gfx.Data gfx, Gfx.Assets assets, Audio audio, List<Level> levels, LoadSaveMngr saveMngr)
        {
            // level_idx starts at 0 and is bumped after every Add, so each Level's idx equals its
            // position in levels only when the list is empty on entry; with existing items the
            // positions shift but idx does not. The first twelve calls read saveMngr.HighScores[0]
            // to [11], so that collection needs at least twelve entries or the indexer fails
            // before any later level is built.
            int level_idx = 0;
            // The save name counts from 1 while the index counts from 0, e.g. "Level_05" is built
            // with idx 4 and HighScores[4]. Reordering these lines changes which saved scores each
            // level receives.
            levels.Add(Level_001( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_01" )); level_idx++;
            levels.Add(Level_002( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_02" )); level_idx++;
            levels.Add(Level_003( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_03" )); level_idx++;
            levels.Add(Level_004( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_04" )); level_idx++;
            levels.Add(Level_005( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_05" )); level_idx++;
            levels.Add(Level_006( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_06" )); level_idx++;
            levels.Add(Level_007( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_07" )); level_idx++;
            levels.Add(Level_008( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_08" )); level_idx++;
            levels.Add(Level_009( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_09" )); level_idx++;
            levels.Add(Level_010( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_10" )); level_idx++;
            levels.Add(Level_011( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_11" )); level_idx++;
            levels.Add(Level_012( gfx, assets, audio, level_idx, saveMngr.HighScores[level_idx], "Level_12" )); level_idx++;
            // The front-end level is built last with idx 12 and a null high-score object, so
            // saveMngr is not read for it. Because it is added after the twelve playable levels,
            // it lands at levels[12] when the list started empty.
            levels.Add(Level_Title(gfx, assets, audio, level_idx, null, "Level_FrontEnd")); level_idx++;
        }

        // ---------------------------------------------------------

        private static void PostInitLevels(Gfx.Data gfx, Gfx.Assets assets, Audio audio, Level level)
        {
            // The river count comes from the plan's RiverPlans length rather than a fixed number,
            // so this loop builds one River for each river plan the LevelPlan holds. The index is
            // passed so each River can find its own plan inside the shared LevelPlan.
            for (int river = 0; river < level.Plans.RiverPlans.Length; river++)
            {
                // Every River receives the same gfx, assets, audio and whole level.Plans object,
                // plus its own index. Rivers are appended in index order, so Rivers[i] pairs with
                // RiverPlans[i] as long as Rivers was empty when this ran.
                level.Rivers.Add(new River(gfx, assets, audio, level.Plans, river));
            }
        }

        // ---------------------------------------------------------

        // --------------------------------------------------------------
        // -- Private
        // --------------------------------------------------------------

        //
        // This is the tutorial level
        //
        private static Level Level_001(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // The Level is created first and its Plans are assigned on the next line, so nothing
            // between construction and PostInitLevels can rely on a filled plan. The last
            // constructor argument is 2 for levels 1 to 3, 3 for levels 4 to 6, 4 for levels 7 to
            // 9 and 5 for levels 10 to 12 and the title; it moves in step with the tileset group.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 2);
            // The plan is built with 3 and an animated tileset loaded through assets from
            // "tiles/set_00" with 1. The code below writes RiverPlans[0], [1] and [2], so the plan
            // must hold at least three river plans or those lines throw.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_00", 1));
            // The horizon folder matches the tileset folder number; set_00 is used by levels 1 to
            // 3 and by the front-end level.
            level.Plans.HorizonName = @"horizons/set_00";
            level.Plans.DisplayName = @"Tutorial Rescue";
            // The conversation table is allocated as six rows of [text, face] but left all null
            // here; Level_009 is the only builder that puts text in it.
            level.Plans.Conversations = new string[6, 2];


            // Each row is [text, face name]; "\n" inside the text forces a line break in the
            // displayed string.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"You failed the\ntutorial level?",         "comp_char",      },
                {"That's OK!\nTry again!",                  "comp_char",      },
            };

            // Victory text follows the same two-column layout as the game-over text, with two rows
            // in this level.
            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Congrats on\nreaching the end!",          "comp_char",      },
                {"But this was only a tutorial rescue...",  "comp_char",      },
            };

            // One collision string array is fetched once and handed to all three rivers' SetColl
            // calls, each with a different number pair, so the rivers read from the same source
            // array.
            string[] collisions = plan_collisions.Level_01;

            // River 0 is set up with collision pair (0, 5) and render-layer pairs (0, 6), (5, 7)
            // and (5, 8). Within each river, SetColl comes first and then layers 0, 1 and 2.
            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_01.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_01.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_01.Layer_2, 5, 8);

            // River 1 moves every second number up by 4 from river 0 (9, 10, 11, 12). The
            // collision's first number moves up by 2 (0 to 2), and the layers' first numbers
            // become 7, 9 and 9.
            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_01.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_01.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_01.Layer_2, 9, 12);

            // River 2 continues the same steps: second numbers 13 to 16 (another +4) and collision
            // first number 4 (another +2). Every level builder repeats these exact pairs, so only
            // the data sources differ between levels.
            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_01.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_01.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_01.Layer_2, 13, 16);

            // This runs only after all SetColl and Set calls, so each River is created from a plan
            // that is already filled in. Moving it above the river setup would construct the
            // Rivers before their collision and layer data were assigned.
            PostInitLevels(gfx, assets, audio, level);

            // The finished level, with its Rivers already built, is returned to Do, which appends
            // it to the list.
            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_002(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // This uses the same build as stage 1 (value 2, set_00) with stage 2's name, lines and
            // map data.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 2);
            // The plan is built with the same arguments as level 1, so levels 1 and 2 share one
            // animated tileset source.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_00", 1));
            level.Plans.HorizonName = @"horizons/set_00";
            // Display name is the only field that tells this level apart from level 1 before the
            // text and map data below.
            level.Plans.DisplayName = @"Barely A Rescue";
            level.Plans.Conversations = new string[6, 2];


            // Game-over text keeps the two-row shape; each row's second column names the face to
            // pair with the line.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Never mind, get\nback on the horse.",     "comp_char",      },
                {"It's not a real\nhorse, though.",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Well done! The kittens\ncan dry out now!",    "comp_char",      },
                {"let's hope no more\nfall in rivers.",   "comp_char",      },
            };

            // Collision data comes from Level_02 and all render layers below come from
            // plan_level_02, so both tables for this level must agree on layout.
            string[] collisions = plan_collisions.Level_02;

            // The number pairs here are the same as in every other builder; only the collision
            // array and the plan_level_02 layers differ.
            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_02.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_02.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_02.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_02.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_02.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_02.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_02.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_02.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_02.Layer_2, 13, 16);

            // As in every builder, rivers are created only once all three river plans are set.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_003(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Last of the three levels using constructor value 2 and set_00.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 2);
            // Same tileset folder and frame argument as levels 1 and 2.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_00", 1));
            level.Plans.HorizonName = @"horizons/set_00";
            level.Plans.DisplayName = @"Warm Up Rescue";
            level.Plans.Conversations = new string[6, 2];


            // The first game-over line has no "\n", so it relies on whatever wrapping the text
            // display does.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Perhaps kittens shouldn't live near canals?",     "comp_char",      },
                {"You can definitely\nsave them though!",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"That's the last\nof the city kitties!",    "comp_char",      },
                {"I wonder what\nhappens in the desert...?",   "comp_char",      },
            };

            // Collision and layer sources are picked separately on each builder; nothing here
            // checks that Level_03 collisions match plan_level_03 layers, so a mismatched pair
            // would still build.
            string[] collisions = plan_collisions.Level_03;

            // River 0 of level 3 uses the same collision and layer pairs as the earlier levels.
            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_03.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_03.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_03.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_03.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_03.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_03.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_03.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_03.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_03.Layer_2, 13, 16);

            // Rivers are built here after every river plan is filled, the same as in the other
            // builders.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_004(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // First level of the second group: constructor value 3 with tileset and horizon
            // set_01.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 3);
            // Switching to set_01 changes only the tileset folder; the 3 and 1 arguments stay the
            // same as in the first group.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_01", 1));
            // Horizon folder kept in step with the tileset folder.
            level.Plans.HorizonName = @"horizons/set_01";
            level.Plans.DisplayName = @"Everyday Rescue";
            level.Plans.Conversations = new string[6, 2];


            // Game-over text, two rows of [text, face].
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"They look to\nyou for help...",    "comp_char",      },
                {"...and this is what you do? Ah, it's OK!",    "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Those kitties are\nhappy to cool off.",    "comp_char",      },
                {"Surely there aren't\nmore silly kittens?",   "comp_char",      },
            };

            // Data for this level comes from the Level_04 collision table and plan_level_04
            // layers.
            string[] collisions = plan_collisions.Level_04;

            // Same three-river layout and number pairs as every other level.
            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_04.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_04.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_04.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_04.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_04.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_04.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_04.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_04.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_04.Layer_2, 13, 16);

            // River objects are created only after the plan is complete.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_005(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Second level of the set_01 group, same constructor value 3 as level 4.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 3);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_01", 1));
            level.Plans.HorizonName = @"horizons/set_01";
            level.Plans.DisplayName = @"Common Rescue";
            level.Plans.Conversations = new string[6, 2];


            // The first game-over row is one long line without "\n".
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Desert water is usually good, but not here.",    "comp_char",      },
                {"Have another crack\nat saving them cats!",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Yes, let's do the\nvictory dance!",    "comp_char",      },
                {"Or not. The\nchoice is yours.",   "comp_char",      },
            };

            // Collision source Level_05, paired with plan_level_05 layers below.
            string[] collisions = plan_collisions.Level_05;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_05.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_05.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_05.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_05.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_05.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_05.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_05.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_05.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_05.Layer_2, 13, 16);

            // Rivers are built from the fully set plan.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_006(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Third and last level using constructor value 3 and set_01.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 3);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_01", 1));
            level.Plans.HorizonName = @"horizons/set_01";
            level.Plans.DisplayName = @"Ordinary Rescue";
            level.Plans.Conversations = new string[6, 2];


            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"It's ok, things are\ngetting tough now.",    "comp_char",      },
                {"But with practice\nyou can save them.",         "comp_char",      },
            };

            // Both victory rows here are single long lines without "\n" breaks.
            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Hurrah! Now the kittens can sleep in the sun.",    "comp_char",      },
                {"I hear kittens need help in creepy graveyards too...",   "comp_char",      },
            };

            // Collision source Level_06, paired with plan_level_06 layers below.
            string[] collisions = plan_collisions.Level_06;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_06.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_06.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_06.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_06.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_06.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_06.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_06.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_06.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_06.Layer_2, 13, 16);

            // Rivers are built from the completed plan, as in each builder.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_007(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // First level of the third group: constructor value 4 with tileset and horizon set_02.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 4);
            // Tileset from set_02 with the same 3 and 1 arguments as the other groups.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_02", 1));
            level.Plans.HorizonName = @"horizons/set_02";
            level.Plans.DisplayName = @"Doubtful Rescue";
            level.Plans.Conversations = new string[6, 2];


            // The first game-over row has no "\n" and no closing punctuation; it is shown as
            // written.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"You have my sympathy. This looks scary",    "comp_char",      },
                {"Save them before\nnight time comes!",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"I never doubted\nyou'd rescue them.",    "comp_char",      },
                {"The vampire bats are disappointed though.",   "comp_char",      },
            };

            // Collision source Level_07, paired with plan_level_07 layers below.
            string[] collisions = plan_collisions.Level_07;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_07.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_07.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_07.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_07.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_07.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_07.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_07.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_07.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_07.Layer_2, 13, 16);

            // Rivers are created after all three river plans are set.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_008(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Second level using constructor value 4 and set_02.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 4);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_02", 1));
            level.Plans.HorizonName = @"horizons/set_02";
            level.Plans.DisplayName = @"Improbable Rescue";
            level.Plans.Conversations = new string[6, 2];


            // Two game-over rows; the second is a long single line.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Ouch, Biff, Splat.",    "comp_char",      },
                {"I'm sure they don't resent you failing, much.",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Let's hope the kittens now move somewhere nicer.",    "comp_char",      },
                {"Their parents asked me\nto say 'Thanks' to you.",   "comp_char",      },
            };

            // Collision source Level_08, paired with plan_level_08 layers below.
            string[] collisions = plan_collisions.Level_08;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_08.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_08.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_08.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_08.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_08.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_08.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_08.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_08.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_08.Layer_2, 13, 16);

            // Rivers are built from the filled plan.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_009(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Last of the three levels using constructor value 4 and set_02.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 4);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_02", 1));
            level.Plans.HorizonName = @"horizons/set_02";
            level.Plans.DisplayName = @"Unlikely Rescue";
            // This is the only builder that fills the conversation table. It keeps the same 6 by 2
            // shape as the other levels: rows 2 and 5 carry text and a face, and rows 0, 1, 3 and
            // 4 are null in both columns. Any reader of this table has to skip rows whose text is
            // null.
            level.Plans.Conversations = new string[6, 2] // Can't have variable size rectangular arrays, but this isn't exactly variable ;)
            { 
                //Text,                                     //Face?   
                {null,                                      null,             },
                {null,                                      null,             },
                {"Here we go again!",                       "comp_char",      },
                {null,                                      null,             },
                {null,                                      null,             },
                {"You know, I really wish they'd\nbe more careful.", "comp_char",      },
            };


            // Game-over text keeps the usual two rows.
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"There's no shame\nin failing this!",    "comp_char",      },
                {"Unless you shame\neasily, or fail easily.",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Congrats! Let's look to the future now!",    "comp_char",      },
                {"The future involves the North Pole and kittens :(",   "comp_char",      },
            };

            // Collision source Level_09, paired with plan_level_09 layers below.
            string[] collisions = plan_collisions.Level_09;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_09.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_09.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_09.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_09.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_09.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_09.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_09.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_09.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_09.Layer_2, 13, 16);

            // Rivers are built once the plan is complete.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_010(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // First level of the fourth group: constructor value 5 with tileset and horizon
            // set_03.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 5);
            // Tileset from set_03 with the same 3 and 1 arguments.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_03", 1));
            level.Plans.HorizonName = @"horizons/set_03";
            level.Plans.DisplayName = @"Frightful Rescue";
            level.Plans.Conversations = new string[6, 2];


            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"It's cold,\nso very cold.",    "comp_char",      },
                {"Since when have there\nbeen arctic kittens?",         "comp_char",      },
            };

            // Victory text spans two rows, with the sentence split across them.
            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"If you are finding\nthese too easy...",    "comp_char",      },
                {"...turn on some 'Silliness' from the main menu.",   "comp_char",      },
            };

            // Collision source Level_10, paired with plan_level_10 layers below.
            string[] collisions = plan_collisions.Level_10;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_10.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_10.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_10.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_10.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_10.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_10.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_10.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_10.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_10.Layer_2, 13, 16);

            // Rivers are built from the completed plan.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_011(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Second level using constructor value 5 and set_03.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 5);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_03", 1));
            level.Plans.HorizonName = @"horizons/set_03";
            level.Plans.DisplayName = @"Nightmare Rescue";
            level.Plans.Conversations = new string[6, 2];


            // Two game-over rows of [text, face].
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Aww, don't\nfeel bad.",    "comp_char",      },
                {"Really the kittens\nshould just emigrate.",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Wow, you are some\nkind of a hero.",    "comp_char",      },
                {"A good hero that is,\nwith twitchy fingers.",   "comp_char",      },
            };

            // Collision source Level_11, paired with plan_level_11 layers below.
            string[] collisions = plan_collisions.Level_11;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_11.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_11.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_11.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_11.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_11.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_11.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_11.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_11.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_11.Layer_2, 13, 16);

            // Rivers are built after every river plan is set.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_012(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // Last playable level: constructor value 5 and set_03, the same as levels 10 and 11.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 5);
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_03", 1));
            level.Plans.HorizonName = @"horizons/set_03";
            level.Plans.DisplayName = @"Impossible Rescue";
            level.Plans.Conversations = new string[6, 2];


            // Both game-over rows are long single lines without "\n".
            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Most people are too scared to even attempt this level.",    "comp_char",      },
                {"Don't let a bitter taste of defeat ruin your life.",         "comp_char",      },
            };

            // This victory table has seven rows instead of the two used by levels 1 to 11. Code
            // that walks VictoryText has to take the row count from the array itself; reading a
            // fixed two rows would show only "wow!" and "wow!!!".
            level.Plans.VictoryText = new string[7, 2] 
            { 
                //Text,                                     //Face?   
                {"wow!",    "comp_char",      },
                {"wow!!!",         "comp_char",      },
                {"WOW!!!!!! (etc)",         "comp_char",      },
                {"Amazing - I hoped\nthis day would come!",         "comp_char",      },
                {"There's nothing left for you to do, other than...",         "comp_char",      },
                {"...replay all levels with the 'Silliness' mods on!",         "comp_char",      },
                {"Good luck, if you\nare that crazy!",         "comp_char",      },
            };

            // Collision source Level_12, paired with plan_level_12 layers below.
            string[] collisions = plan_collisions.Level_12;

            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_level_12.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_level_12.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_level_12.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_level_12.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_level_12.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_level_12.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_level_12.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_level_12.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_level_12.Layer_2, 13, 16);

            // Rivers are built after the three river plans are set.
            PostInitLevels(gfx, assets, audio, level);

            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------
        // ---------------------------------------------------------

        private static Level Level_Title(Gfx.Data gfx, Gfx.Assets assets, Audio audio, int idx, HighScores highScores, string saveStructName)
        {
            // The front-end level uses constructor value 5 like levels 10 to 12, but the set_00
            // tileset of levels 1 to 3. It gets idx 12 and a null highScores from Do.
            Level level = new Level(gfx, assets, idx, highScores, saveStructName, 5);
            // Same tileset folder and arguments as the first level group.
            level.Plans = new LevelPlan(3, new Gfx.AnimatedTileset(assets, @"tiles/set_00", 1));
            level.Plans.HorizonName = @"horizons/set_00";
            // The display name, game-over text and seven-row victory text below are identical to
            // Level_012's, so editing one builder's text does not change the other.
            level.Plans.DisplayName = @"Impossible Rescue";
            level.Plans.Conversations = new string[6, 2];


            level.Plans.GameOverText = new string[2, 2] 
            { 
                //Text,                                     //Face?   
                {"Most people are too scared to even attempt this level.",    "comp_char",      },
                {"Don't let a bitter taste of defeat ruin your life.",         "comp_char",      },
            };

            level.Plans.VictoryText = new string[7, 2] 
            { 
                //Text,                                     //Face?   
                {"wow!",    "comp_char",      },
                {"wow!!!",         "comp_char",      },
                {"WOW!!!!!! (etc)",         "comp_char",      },
                {"Amazing - I hoped\nthis day would come!",         "comp_char",      },
                {"There's nothing left for you to do, other than...",         "comp_char",      },
                {"...replay all levels with the 'Silliness' mods on!",         "comp_char",      },
                {"Good luck, if you\nare that crazy!",         "comp_char",      },
            };

            // Collision data is taken from Level_12 while every render layer below comes from
            // plan_title, so this level's collisions and visuals come from different tables.
            string[] collisions = plan_collisions.Level_12;

            // River 0 of the front-end level uses the same number pairs as the playable levels,
            // applied to the plan_title layers.
            level.Plans.RiverPlans[0].SetColl(collisions, 0, 5);
            level.Plans.RiverPlans[0].RenderLayerPlans[0].Set(plan_title.Layer_0, 0, 6);
            level.Plans.RiverPlans[0].RenderLayerPlans[1].Set(plan_title.Layer_1, 5, 7);
            level.Plans.RiverPlans[0].RenderLayerPlans[2].Set(plan_title.Layer_2, 5, 8);

            level.Plans.RiverPlans[1].SetColl(collisions, 2, 9);
            level.Plans.RiverPlans[1].RenderLayerPlans[0].Set(plan_title.Layer_0, 7, 10);
            level.Plans.RiverPlans[1].RenderLayerPlans[1].Set(plan_title.Layer_1, 9, 11);
            level.Plans.RiverPlans[1].RenderLayerPlans[2].Set(plan_title.Layer_2, 9, 12);

            level.Plans.RiverPlans[2].SetColl(collisions, 4, 13);
            level.Plans.RiverPlans[2].RenderLayerPlans[0].Set(plan_title.Layer_0, 11, 14);
            level.Plans.RiverPlans[2].RenderLayerPlans[1].Set(plan_title.Layer_1, 13, 15);
            level.Plans.RiverPlans[2].RenderLayerPlans[2].Set(plan_title.Layer_2, 13, 16);

            // Rivers are created only after the title plan is fully set, the same as in the
            // playable levels.
            PostInitLevels(gfx, assets, audio, level);

            // Returned to Do, which appends it as the final entry of the list.
            return level;
        }

        // ---------------------------------------------------------
        // ---------------------------------------------------------
    }
}
