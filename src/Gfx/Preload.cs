/*
 * Registers every texture the game uses with the asset store in one pass, pairing a lookup key
 * with a content path for each. Other code asks for textures by key, so a key can differ from its
 * file name. A key can be renamed only together with the code that looks it up.
 */
using Microsoft.Xna.Framework.Graphics;

namespace IxviLix.Gfx
{
    public class Preload
    {
        /// <summary>
        /// In each call the key comes first and the content path second.
        /// </summary>
        public static void Textures(Data gfx, Assets assets)
        {
            assets.LoadTexture("white", "gfx/debug/white");
            // Keys and paths need not match: this key says 16x16 while its file says 16x24, so
            // lookups must use the key text exactly.
            assets.LoadTexture("debug/16x16", "gfx/debug/16x24");
            assets.LoadTexture("debug/16x16floor", "gfx/debug/16x24floor");
            assets.LoadTexture("map/test", "gfx/debug/Minimap_test");
            assets.LoadTexture("anim_cat", "gfx/character/cat_00");
            assets.LoadTexture("anim_kitten_00", "gfx/character/kitten_00");
            assets.LoadTexture("anim_kitten_01", "gfx/character/kitten_01");
            assets.LoadTexture("anim_kitten_02", "gfx/character/kitten_02");

            // Twenty-four composition images, with keys comp_01 to comp_24 whose two-digit numbers
            // match their file names, so code that builds one of these keys from a number must
            // zero-pad it.
            assets.LoadTexture("comp_01", "compo/final/01");
            assets.LoadTexture("comp_02", "compo/final/02");
            assets.LoadTexture("comp_03", "compo/final/03");
            assets.LoadTexture("comp_04", "compo/final/04");
            assets.LoadTexture("comp_05", "compo/final/05");
            assets.LoadTexture("comp_06", "compo/final/06");
            assets.LoadTexture("comp_07", "compo/final/07");
            assets.LoadTexture("comp_08", "compo/final/08");
            assets.LoadTexture("comp_09", "compo/final/09");
            assets.LoadTexture("comp_10", "compo/final/10");
            assets.LoadTexture("comp_11", "compo/final/11");
            assets.LoadTexture("comp_12", "compo/final/12");
            assets.LoadTexture("comp_13", "compo/final/13");
            assets.LoadTexture("comp_14", "compo/final/14");
            assets.LoadTexture("comp_15", "compo/final/15");
            assets.LoadTexture("comp_16", "compo/final/16");
            assets.LoadTexture("comp_17", "compo/final/17");
            assets.LoadTexture("comp_18", "compo/final/18");
            assets.LoadTexture("comp_19", "compo/final/19");
            assets.LoadTexture("comp_20", "compo/final/20");
            assets.LoadTexture("comp_21", "compo/final/21");
            assets.LoadTexture("comp_22", "compo/final/22");
            assets.LoadTexture("comp_23", "compo/final/23");
            assets.LoadTexture("comp_24", "compo/final/24");

            // Horizon and tile textures share a set_NN suffix per theme, so each of set_00 to
            // set_03 pairs one horizon with one tileset.
            assets.LoadTexture("horizons/set_00", "gfx/horizons/horizon_town");
            assets.LoadTexture("horizons/set_01", "gfx/horizons/horizon_sand");
            assets.LoadTexture("horizons/set_02", "gfx/horizons/horizon_graveyard");
            assets.LoadTexture("horizons/set_03", "gfx/horizons/horizon_snow");
            assets.LoadTexture("tiles/set_00", "gfx/leveltiles/tiles_town");
            assets.LoadTexture("tiles/set_01", "gfx/leveltiles/tiles_sand");
            assets.LoadTexture("tiles/set_02", "gfx/leveltiles/tiles_graveyard");
            assets.LoadTexture("tiles/set_03", "gfx/leveltiles/tiles_snow");

            assets.LoadTexture("start/bridge_00", "gfx/leveltiles/bridge_00");

            assets.LoadTexture("menu/cog_64", "gfx/menus/cog_00_64");
            assets.LoadTexture("menu/cog_48", "gfx/menus/cog_00_48");
            assets.LoadTexture("menu/cogtext_48_l", "gfx/menus/cogtext_00_l");
            assets.LoadTexture("menu/cogtext_48_m", "gfx/menus/cogtext_00_m");
            assets.LoadTexture("menu/cogtext_48_r", "gfx/menus/cogtext_00_r");

            assets.LoadTexture("effects/vignette", "gfx/menus/vignette_00");
            assets.LoadTexture("effects/vignette2", "gfx/menus/vignette_01");
            assets.LoadTexture("title_00", "gfx/menus/title_text_00");
            assets.LoadTexture("effects/curtains_00_side", "gfx/menus/curtains_00_side");
            assets.LoadTexture("effects/curtains_00_top", "gfx/menus/curtains_00_top");
            assets.LoadTexture("icon/button_a", "gfx/menus/joypad_a_32");
            assets.LoadTexture("icon/button_b", "gfx/menus/joypad_b_32");
            assets.LoadTexture("icon/button_x", "gfx/menus/joypad_x_32");
            assets.LoadTexture("icon/button_y", "gfx/menus/joypad_y_32");
            assets.LoadTexture("icon/menuback", "gfx/menus/icon_menuback");
            assets.LoadTexture("icon/menuforward", "gfx/menus/joypad_green_forward_32");
            assets.LoadTexture("icon/menuboolean", "gfx/menus/joypad_green_boolean_32");
            assets.LoadTexture("icon/menumulti", "gfx/menus/joypad_green_multi_32");
            assets.LoadTexture("icon/tick", "gfx/menus/icon_tick");
            assets.LoadTexture("icon/cross", "gfx/menus/icon_cross");
            assets.LoadTexture("icon/back", "gfx/menus/icon_back_32");
            assets.LoadTexture("icon/present", "gfx/menus/icon_present_32");
            assets.LoadTexture("icon/face_test", "gfx/menus/icon_face_test");
            assets.LoadTexture("credit/face", "gfx/menus/credit_face");
            assets.LoadTexture("level/grey", "gfx/menus/circle_empty_32");
            assets.LoadTexture("level/locked", "gfx/menus/lock_32");
            assets.LoadTexture("menus/speechbubble_01_l", "gfx/menus/speechbubble_01_l");
            assets.LoadTexture("menus/speechbubble_01_m", "gfx/menus/speechbubble_01_m");
            assets.LoadTexture("menus/speechbubble_01_r", "gfx/menus/speechbubble_01_r");
            assets.LoadTexture("menus/clock_default_00", "gfx/menus/clock_default_00");
            assets.LoadTexture("menus/heart_default_00", "gfx/menus/heart_default_00");
            assets.LoadTexture("menus/globe_default_00", "gfx/menus/globe_default_00");
            assets.LoadTexture("belrenex_logo", "gfx/screens/aahgames_logo");

            assets.LoadTexture("anim/cat_fallover", "gfx/anims/cat/fallover_00");
            assets.LoadTexture("anim/cat_sitting", "gfx/anims/cat/sitting_00");
            // anim/hat and anim/hat1 both load hat_01, so either key returns that image.
            assets.LoadTexture("anim/hat", "gfx/anims/misc/hat_01");
            assets.LoadTexture("anim/hat1", "gfx/anims/misc/hat_01");
            assets.LoadTexture("anim/hat2", "gfx/anims/misc/hat_02");
            assets.LoadTexture("anim/hat3", "gfx/anims/misc/hat_03");
            assets.LoadTexture("anim/hat_base_00", "gfx/anims/gamecat/hat_base_00");
            // The game cat parts use catN_ keys for N from 0 to 2, and only cat 0 has the fall,
            // belly and down-paw variants.
            assets.LoadTexture("anim/cat0_headf", "gfx/anims/gamecat/cat_00_head_f");
            assets.LoadTexture("anim/cat0_headb", "gfx/anims/gamecat/cat_00_head_blink");
            assets.LoadTexture("anim/cat0_headh", "gfx/anims/gamecat/cat_00_head_hit");
            assets.LoadTexture("anim/cat0_paw", "gfx/anims/gamecat/cat_00_paw");
            assets.LoadTexture("anim/cat0_headd", "gfx/anims/gamecat/cat_00_head_fall");
            assets.LoadTexture("anim/cat0_belly", "gfx/anims/gamecat/cat_00_belly");
            assets.LoadTexture("anim/cat0_paw2", "gfx/anims/gamecat/cat_00_downpaw");
            assets.LoadTexture("anim/cat1_headf", "gfx/anims/gamecat/cat_01_head_f");
            assets.LoadTexture("anim/cat1_headb", "gfx/anims/gamecat/cat_01_head_blink");
            assets.LoadTexture("anim/cat1_headh", "gfx/anims/gamecat/cat_01_head_hit");
            assets.LoadTexture("anim/cat1_paw", "gfx/anims/gamecat/cat_01_paw");
            assets.LoadTexture("anim/cat2_headf", "gfx/anims/gamecat/cat_02_head_f");
            assets.LoadTexture("anim/cat2_headb", "gfx/anims/gamecat/cat_02_head_blink");
            assets.LoadTexture("anim/cat2_headh", "gfx/anims/gamecat/cat_02_head_hit");
            assets.LoadTexture("anim/cat2_paw", "gfx/anims/gamecat/cat_02_paw");
            assets.LoadTexture("anim/cat_exclaim", "gfx/anims/gamecat/cat_exclaim");
            assets.LoadTexture("anim/splash", "gfx/anims/gamecat/cat_splash");
            assets.LoadTexture("game/platypus", "gfx/menus/game_platypus");
            assets.LoadTexture("game/platypus_large", "gfx/menus/game_platypus_large");
            assets.LoadTexture("medals", "gfx/menus/medals");
            assets.LoadTexture("levelselectbars", "gfx/menus/levelselectbars");
        }
    }
}
