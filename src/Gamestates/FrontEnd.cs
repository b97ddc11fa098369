/*
 * Runs the title and menu front end: it builds every menu dialog at construction, then each frame
 * drives a small state machine for picking and loading save storage and for handing control to the
 * gameplay state once a level is chosen. Level choices arrive through RequestLevel into a one-slot
 * field that ProcessMessages reads after each update. Init sets things up for a cold start, and
 * InitFromLevel sets them up on return from a level, where it records any new high score.
 * RenderEarly draws the horizon and a scrolling background level into an offscreen 480x270 target,
 * and Render wraps that texture onto a cylinder, darkens it with a vignette and draws the dialogs
 * on top.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IxviLix.BelrenexGame.Data;
using IxviLix.BelrenexTrc;
using IxviLix.Utils;


namespace IxviLix.Gamestates
{
	public class FrontEnd
	{
		/// <summary>
		/// Built from the full level list in the constructor and left public for other code to
		/// read.
		/// </summary>
		public Gameplay.Unlocks Unlocks;
		/// <summary>
		/// Gates Update, RenderEarly and Render; Update clears it when handing over to PlayingGame.
		/// </summary>
		public bool IsActive;
		Gfx.Assets assets;
		/// <summary>
		/// One-slot mailbox filled by RequestLevel; ProcessMessages reads it and sets it back to
		/// null on every active Update.
		/// </summary>
		Gameplay.Level requestedLevel;

		States state;
		/// <summary>
		/// Nothing here resets this flag, so storage selection starts at most once for each
		/// FrontEnd instance.
		/// </summary>
		bool isMainPlayerSelected;
		Gameplay.Level backgroundLevel;
		Texture2D horizonTex;
		/// <summary>
		/// Frame counter for the title background, kept within 0 to backgroundProgressLoopAt - 1 by
		/// Update.
		/// </summary>
		int backgroundProgress, backgroundProgressLoopAt;
		Gfx.Objects.Bg_Cylinder bgCylinder;
		Gfx.Target bgTarget;
		Data.Options options;
		MyApp game;
		List<Gameplay.Level> levels;
		BelrenexGame.Data.Audio audio;
		Menu.DialogMngr dialogMngr;

		/// <summary>
		/// Only records the level; the launch happens in ProcessMessages on the next active Update,
		/// and only if state is Normal then, otherwise the request is discarded.
		/// </summary>
		public void RequestLevel(Gameplay.Level level)
		{
			requestedLevel = level;
		}

		/// <summary>
		/// The three Storage states advance by one step per Update call; AboutToPlayLevel holds
		/// until the stage curtains report closed.
		/// </summary>
		enum States
		{
			Normal,
			Storage_Choosing,
			Storage_Chosen,
			Storage_AttemptLoad,

			AboutToPlayLevel,
		};

		public FrontEnd(Data.Options options, Gfx.Data gfx, Gfx.Assets assets, List<Gameplay.Level> levels, MyApp game)
		{
			this.options = options;
			this.assets = assets;
			this.levels = levels;

			this.game = game;

			audio = game.Audio;

			IsActive = false;
			Unlocks = new Gameplay.Unlocks(levels);

			// Creates dialogMngr and every dialog, which Init and InitFromLevel later look up by
			// name, so it must run before either of them.
			CreateMenus(options, gfx, assets, levels, game);
			state = States.Normal;

			// Index levelTotal (12) is the first level after the twelve playable stages (indices 0
			// to 11 in NewChooseLevel), so the list must hold at least thirteen levels or this
			// throws ArgumentOutOfRangeException.
			backgroundLevel = levels[Engine.LoadSaveMngr.levelTotal];
			// The horizon texture is looked up by the name held in the background level's plans.
			horizonTex = assets.Tex(backgroundLevel.Plans.HorizonName);

			CreateBgStuff(gfx);
		}

		/// <summary>
		/// Prepares a cold entry to the front end: pending option changes are saved first, then
		/// both entry dialogs are reset and press_start is shown without its opening animation.
		/// </summary>
		public void Init()
		{
			if (options.IsDirty)
			{
				game.BelrenexFile.Save(levels, options);
			}

			dialogMngr.Dialogs["press_start"].Reset();
			dialogMngr.Dialogs["choose_level"].Reset();
			dialogMngr.OpenMenuInstantly("press_start");

			backgroundProgress = 0;
			// Update adds 1 per frame (2 with cheat4), so the background loops every 800 updates,
			// or every 400 with cheat4 on.
			backgroundProgressLoopAt = 800;
			audio.PlayMusic(0);

			Menu.Control.ScrollText scroller = (Menu.Control.ScrollText)dialogMngr.Dialogs["choose_level"].Controls["scroller"];
			// Blanks the high-score scroller with spaces so that no earlier "New ... High Score!"
			// text remains.
			scroller.Message = "               ";
		}

		/// <summary>
		/// Called on return from a level: tries to place the score in that level's table, picks
		/// music and scroller text to match, reopens choose_level and saves if anything changed.
		/// </summary>
		public void InitFromLevel(Gameplay.Level recentLevel, Gameplay.SingleHighScoreEntry recentScore)
		{
			string levelMenu = "choose_level";

			// A result of -1 means the score did not enter the table; any other value means it was
			// recorded.
			int targetIdx = recentLevel.HighScores.AttemptAddRecord(recentScore);
			Menu.Control.ScrollText scroller = (Menu.Control.ScrollText)dialogMngr.Dialogs["choose_level"].Controls["scroller"];
			if (targetIdx != -1)
			{
				PlayerIndex idx = BelrenexMiscData.MainPlayerIdx;
				// The entry's name comes from the gamer at the main player's index, and music
				// track 1 plays in place of track 0.
				recentScore.SetName(Txt.Get(game.BelrenexGamers, (int)idx));
				recentScore.JustSet = true;
				audio.PlayMusic(1);
				scroller.Message = "New " + recentLevel.Plans.DisplayName + " High Score!";
			}
			else
			{
				audio.PlayMusic(0);
				scroller.Message = "               ";
			}

			// The selected entry is read before the menu is reopened and written back afterwards,
			// so the cursor returns to the level just played.
			string recentMenuEntry = dialogMngr.Dialogs[levelMenu].GetSelected();
			dialogMngr.OpenMenuInstantly(levelMenu);
			dialogMngr.Dialogs[levelMenu].SetSelected(recentMenuEntry);

			// Saves only when a record was added or options changed; JustSet is set to true again
			// after the save.
			if (targetIdx != -1 || options.IsDirty)
			{
				game.BelrenexFile.Save(levels, options);
				recentScore.JustSet = true;
			}

			// Whatever state was pending before the level is replaced by Normal.
			state = States.Normal;
		}

		public void InitPause()
		{
			dialogMngr.OpenMenu("press_start", true);
		}

		/// <summary>
		/// Does nothing unless IsActive. Otherwise it steps the state machine, updates the dialogs,
		/// handles a level request and advances the background.
		/// </summary>
		public void Update(Data.Update update, StateMngr stateMngr)
		{
			if (IsActive)
			{
				switch (state)
				{
					case States.Normal:
						//Only choose once
						if (!isMainPlayerSelected && BelrenexMiscData.MainPlayerIdxValid)
						{
							game.BelrenexFile.ChooseStorage(BelrenexMiscData.MainPlayerIdx);
							state = States.Storage_Choosing;
							isMainPlayerSelected = true;
						}
						break;
					// Waits here over as many frames as it takes the storage picker to finish.
					case States.Storage_Choosing:
						// saveDevice is checked for null first, so the property read cannot run on
						// a missing device.
						if ((game.BelrenexFile.saveDevice != null) && (game.BelrenexFile.saveDevice.HasValidStorageDevice))
						{
							state = States.Storage_Chosen;
						}
						break;
					case States.Storage_Chosen:
						// Loading takes one frame; the next Update checks whether anything was
						// ever loaded.
						game.BelrenexFile.Load(levels, options);
						state = States.Storage_AttemptLoad;
						break;

					case States.Storage_AttemptLoad:
						// If no save was ever loaded, the current levels and options are written
						// out so that the chosen storage holds a save.
						if (!options.EverLoaded)
						{
							game.BelrenexFile.Save(levels, options);
						}

						state = States.Normal;
						break;

					case States.AboutToPlayLevel:
						// Waits until the curtains close, so the switch to gameplay happens
						// off-screen.
						if (stateMngr.StageCurtains.IsClosed)
						{
							// The gameplay state gets the cheat1, cheat3, cheat4 and cheat5 flags
							// from options.
							stateMngr.PlayingGame.Init(
								options.Bools["cheat1"],
								options.Bools["cheat3"],
								options.Bools["cheat4"],
								options.Bools["cheat5"]
							);

							stateMngr.PlayingGame.IsActive = true;
							IsActive = false;

							// The curtains open after PlayingGame becomes active, so they reveal
							// the level rather than the menu.
							stateMngr.StageCurtains.Open();
							state = States.Normal;
						}
						break;
				}


				// The second argument is true only while the stage curtains are not visible.
				dialogMngr.Update(update, !stateMngr.StageCurtains.IsVisible);
				// Runs after the state switch, so a level requested this frame moves to
				// AboutToPlayLevel and its curtain check starts on the next Update.
				ProcessMessages(stateMngr);

				// With cheat4 the background scrolls twice as fast; the loop wraps by subtraction,
				// so 799 + 2 = 801 becomes 1 instead of resetting to 0.
				backgroundProgress += options.Bools["cheat4"] ? 2 : 1;
				while (backgroundProgress >= backgroundProgressLoopAt)
				{
					backgroundProgress -= backgroundProgressLoopAt;
				}

				backgroundLevel.Plans.Tileset.Update();
			}
		}

		/// <summary>
		/// Must run before Render each frame, because it fills bgTarget, whose texture Render
		/// draws.
		/// </summary>
		public void RenderEarly(Gfx.Data gfx)
		{
			if (IsActive)
			{
				// Linear clamped sampling keeps the 480x270 image from wrapping at its edges when
				// scaled.
				gfx.Dev.SamplerStates[0] = SamplerState.LinearClamp;

				// The horizon is drawn first at the origin and the level over it, all inside a
				// sprite batch bound to bgTarget; the batch is closed and the target released in
				// reverse order.
				bgTarget.SetAsRenderTarget(true);
				bgTarget.Sprites.Use(true);

				gfx.CurrentSprites.Batch.Draw(horizonTex, Vector2.Zero, Color.White);
				backgroundLevel.RenderForTitle(gfx, backgroundProgress);

				bgTarget.Sprites.Use(false);
				bgTarget.SetAsRenderTarget(false);

				// Dialog early rendering happens only after bgTarget has been released.
				dialogMngr.RenderEarly(gfx);
			}
		}

		public void Render(Gfx.Data gfx)
		{
			if (IsActive)
			{
				Gfx.Sprites sprites = gfx.CurrentSprites;
				// The sprite batch is closed before the cylinder draw, which uses bgTarget's
				// texture directly instead of the batch.
				gfx.CurrentSprites.Use(false);
				bgCylinder.Draw(bgTarget.Texture, true);

				// Switches to non-premultiplied blending so the vignette's alpha of 128 (about
				// half) darkens the background.
				sprites.Blend = BlendState.NonPremultiplied;
				sprites.Use(true);

				Utils.Spr.Do(gfx, assets.Tex("effects/vignette2"), 0, 0, new Color((byte)0, (byte)0, (byte)0, (byte)128));
				// Closing and reopening the batch flushes the vignette before the dialogs draw
				// over it.
				gfx.CurrentSprites.Use(false);
				sprites.Use(true);

				dialogMngr.Render(gfx);
			}
		}

		/// <summary>
		/// Only Normal accepts a request; requestedLevel is cleared in every state, so a request
		/// made while storage is being set up or a level is starting is dropped, not queued.
		/// </summary>
		private void ProcessMessages(StateMngr stateMngr)
		{
			//This is a pretty dumb message reader... only one message anyway
			if (state == States.Normal)
			{
				if (requestedLevel != null)
				{
					// The level is handed to PlayingGame before the curtains close, so it is set
					// by the time AboutToPlayLevel calls Init.
					stateMngr.PlayingGame.SetLevelToPlay(requestedLevel);
					stateMngr.StageCurtains.Close();
					state = States.AboutToPlayLevel;
				}
			}
			requestedLevel = null;
		}

		void CreateBgStuff(Gfx.Data gfx)
		{
			// 480x270 matches the screen the menu layouts below are positioned for.
			bgTarget = new Gfx.Target(gfx, 480, 270, false);
			bgCylinder = new Gfx.Objects.Bg_Cylinder();
			bgCylinder.Initialize(gfx.Dev);
		}

		#region Menus
		/// <summary>
		/// Public and replaces dialogMngr each time it runs. Each New* method registers its dialog
		/// with dialogMngr by name, and dialogs refer to each other only through those names.
		/// </summary>
		public void CreateMenus(Data.Options options, Gfx.Data gfx, Gfx.Assets assets, List<Gameplay.Level> levels, MyApp game)
		{
			dialogMngr = new Menu.DialogMngr(gfx, assets, game.Audio);

			NewPressStart(assets, game);
			NewTitle(options, assets);
			NewConfirmQuit(assets, game);
			NewChooseLevel(assets, levels);
			NewOptions(options, assets, game);
			NewCheats(options, assets);
			NewCredits(assets);
			NewCharUnlock(assets);
		}

		private void NewPressStart(Gfx.Assets assets, MyApp game)
		{
			// press_start is created with no pointer object, unlike the other dialogs.
			Menu.DialogBase dialog = new Menu.DialogBase(dialogMngr, "press_start", null);
			dialog.UsesAnims = Menu.DialogBase.AnimTypes.Title;

			Menu.Control.Icon icon;

			icon = new Menu.Control.Icon(assets, "title_text", "title_00", 0, 0);
			icon.IsCentred = false;
			icon.IsSelected = true;
			dialog.AddControl(icon);

			// Sits at 240,135, the centre of the 480x270 screen, and leads to the "title" dialog.
			Menu.Control.IconToMenu press_start = new Menu.Control.IconToMenu(
				assets, "start", "icon/button_a",
				240, 135,
				"title", true, true);
			press_start.PulseOnSelect = true;
			press_start.OnSelectResetMenu("title", "choose_level");
			dialog.AddControl(press_start);

			dialog.SetSelected("start");
		}

		private void NewTitle(Data.Options options, Gfx.Assets assets)
		{
			// Menu layouts in this region share one formula: itemSize.X is 0, so X is always 240,
			// and Y centres itemCount rows of 32. Here (270 - 4*32)/2 = 71, so the five items sit
			// at Y 71, 103, 135, 167 and 199.
			int width = 300;

			int itemCount = 4;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			Menu.DialogBase title = new Menu.DialogBase(dialogMngr, "title", new Menu.DialogPointerCog(assets));

			title.SetBack("press_start");

			// The cheat-code control is added but not placed in the LinkV list, so cursor movement
			// never lands on it.
			title.AddControl(new Menu.Control.CheatCode(options, assets, "cheatcode"));

			title.AddControl(new Menu.Control.CogToMenu(assets, "choose_level", "icon/menuforward", 
				(int)itemStartPos.X, (int)itemStartPos.Y, 
				"choose_level", width, "Rescue Kittens", true, true));
			itemStartPos += itemSize;

			title.AddControl(new Menu.Control.CogToMenu(assets, "cheats", "icon/menuforward", 
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"cheats", width, "Silliness", false, true));
			itemStartPos += itemSize;

			title.AddControl(new Menu.Control.CogToMenu(assets, "options", "icon/menuforward", 
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"options", width, "Options", true, true));
			itemStartPos += itemSize;

			title.AddControl(new Menu.Control.CogToMenu(assets, "credits", "icon/menuforward",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"credits", width, "Credits", false, true));
			itemStartPos += itemSize;

			title.AddControl(new Menu.Control.CogToMenu(assets, "quit", "icon/menuforward",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"confirm_quit", width, "Quit", true, true));
			itemStartPos += itemSize;

			// Sets up/down navigation in this order; the names must match the controls added
			// above.
			title.LinkV(new string[]{
            "choose_level", "cheats", "options", "credits", "quit"
			});
			title.SetSelected("choose_level");
		}

		private void NewConfirmQuit(Gfx.Assets assets, Game game)
		{
			int width = 300;

			int itemCount = 1;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			// One row: (270 - 32)/2 = 119, so "back_away" is at Y 119 and "confirm" at 151.
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			Menu.DialogBase confirmQuit = new Menu.DialogBase(dialogMngr, "confirm_quit", new Menu.DialogPointerCog(assets));
			confirmQuit.SetBack("title");

			confirmQuit.AddControl(new Menu.Control.CogToMenu(assets, "back_away", "icon/back",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"title", width, "To Main Menu", true, false));
			itemStartPos += itemSize;

			confirmQuit.AddControl(new Menu.Control.CogToQuit(assets, "confirm", "icon/menuforward",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Confirm Quit", false, game));
			itemStartPos += itemSize;

			confirmQuit.LinkV(new string[]{"back_away", "confirm"});

			Menu.Control.ScrollText scroller = new Menu.Control.ScrollText(assets, "scroller", "Go on, buy this game...!", 0, 200, 480);
			scroller.Bounce = true;
			confirmQuit.AddControl(scroller);

			// SetBeggingScroller is registered with this scroller as its argument and picks the
			// message from the trial state.
			confirmQuit.SetOpenFunction(new Menu.DialogBase.OpenFunction(SetBeggingScroller), scroller);
			
			confirmQuit.SetSelected("back_away");
		}

		/// <summary>
		/// Builds the level grid: a return button, a scroller shared with InitFromLevel, a
		/// high-score table and twelve level buttons linked in both directions.
		/// </summary>
		private void NewChooseLevel(Gfx.Assets assets, List<Gameplay.Level> levels)
		{
			Menu.DialogBase chooseLevel = new Menu.DialogBase(dialogMngr, "choose_level", new Menu.DialogPointerCog(assets));
			chooseLevel.SetBack("title");

			int width = 300;

			int itemCount = 5;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			// With itemCount 5, Y = (270 - 160)/2 = 55, so the return button sits at 240,55.
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			// Grid cell at column c and row r is at (64 + 40c, 110 + 40r); play_05 (c 2, r 1)
			// lands at (144, 150) and play_11 at (144, 230). levels must hold at least indices 0
			// to 11.
			int spacing = 40;
			int rowDown = 40;
			int startX = 64;
			int startY = 110;

			// Named "scroller" because Init and InitFromLevel fetch it by that name from this
			// dialog's Controls.
			Menu.Control.ScrollText scroller = new Menu.Control.ScrollText(assets, "scroller", "                       ", 0, 200, 480);
			scroller.Bounce = true;
			
			Menu.Control.CogToMenu selectBack = new Menu.Control.CogToMenu(assets, "return", "icon/back", 
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"title", width, "To Main Menu", true, false);
			// The scroller is cleared on both paths out, the return button and the back action, so
			// the high-score message does not show on the next visit.
			selectBack.OnAccepted = new Menu.Control.Cog.Accepted(ClearHighScoreScroller);
			selectBack.OnAcceptedData = scroller;
			chooseLevel.AddControl(selectBack);
			itemStartPos += itemSize;
			
			chooseLevel.AddControl(scroller);
			chooseLevel.SetBackFunction(new Menu.DialogBase.BackFunction(ClearHighScoreScroller), scroller);


			// Each level button receives this control's name together with `this`, the FrontEnd it
			// calls RequestLevel on.
			chooseLevel.AddControl(new Menu.Control.HighScoreTable(assets, "high_score_table", 200, 100));

			Menu.Control.Icon miscBars = new Menu.Control.Icon(assets, "misc_00", "levelselectbars", 68, 107);
			miscBars.IsCentred = false;
			miscBars.IsSelected = true;
			chooseLevel.AddControl(miscBars);

			Menu.Control.CogToLevel level00 = new Menu.Control.CogToLevel(assets, "play_00", "level/grey",
				startX, startY, levels[0], this, "high_score_table");

			Menu.Control.CogToLevel level01 = new Menu.Control.CogToLevel(assets, "play_01", "level/grey",
				startX + spacing, startY, levels[1], this, "high_score_table");

			Menu.Control.CogToLevel level02 = new Menu.Control.CogToLevel(assets, "play_02", "level/grey",
				startX + spacing * 2, startY, levels[2], this, "high_score_table");



			Menu.Control.CogToLevel level03 = new Menu.Control.CogToLevel(assets, "play_03", "level/grey",
				startX, startY + rowDown, levels[3], this, "high_score_table");

			Menu.Control.CogToLevel level04 = new Menu.Control.CogToLevel(assets, "play_04", "level/grey",
				startX + spacing, startY + rowDown, levels[4], this, "high_score_table");

			Menu.Control.CogToLevel level05 = new Menu.Control.CogToLevel(assets, "play_05", "level/grey",
				startX + spacing * 2, startY + rowDown, levels[5], this, "high_score_table");



			Menu.Control.CogToLevel level06 = new Menu.Control.CogToLevel(assets, "play_06", "level/grey",
				startX, startY + rowDown * 2, levels[6], this, "high_score_table");

			Menu.Control.CogToLevel level07 = new Menu.Control.CogToLevel(assets, "play_07", "level/grey",
				startX + spacing, startY + rowDown * 2, levels[7], this, "high_score_table");

			Menu.Control.CogToLevel level08 = new Menu.Control.CogToLevel(assets, "play_08", "level/grey",
				startX + spacing * 2, startY + rowDown * 2, levels[8], this, "high_score_table");



			Menu.Control.CogToLevel level09 = new Menu.Control.CogToLevel(assets, "play_09", "level/grey",
				startX, startY + rowDown * 3, levels[9], this, "high_score_table");

			Menu.Control.CogToLevel level10 = new Menu.Control.CogToLevel(assets, "play_10", "level/grey",
				startX + spacing, startY + rowDown * 3, levels[10], this, "high_score_table");

			Menu.Control.CogToLevel level11 = new Menu.Control.CogToLevel(assets, "play_11", "level/grey",
				startX + spacing * 2, startY + rowDown * 3, levels[11], this, "high_score_table");

			chooseLevel.AddControl(level00);
			chooseLevel.AddControl(level01);
			chooseLevel.AddControl(level02);
			chooseLevel.AddControl(level03);
			chooseLevel.AddControl(level04);
			chooseLevel.AddControl(level05);
			chooseLevel.AddControl(level06);
			chooseLevel.AddControl(level07);
			chooseLevel.AddControl(level08);
			chooseLevel.AddControl(level09);
			chooseLevel.AddControl(level10);
			chooseLevel.AddControl(level11);

			// Each LinkH joins one three-button row, LinkV joins return to the top row, and each
			// LinkV2 joins one four-button column.
			chooseLevel.LinkH(new string[] { "play_00", "play_01", "play_02" });
			chooseLevel.LinkH(new string[] { "play_03", "play_04", "play_05" });
			chooseLevel.LinkH(new string[] { "play_06", "play_07", "play_08" });
			chooseLevel.LinkH(new string[] { "play_09", "play_10", "play_11" });

			chooseLevel.LinkV("return", new string[] { "play_00", "play_01", "play_02" });
			chooseLevel.LinkV2(new string[] { "play_00", "play_03", "play_06", "play_09" });
			chooseLevel.LinkV2(new string[] { "play_01", "play_04", "play_07", "play_10" });
			chooseLevel.LinkV2(new string[] { "play_02", "play_05", "play_08", "play_11" });

			chooseLevel.SetSelected("return");
		}




		/// <summary>
		/// Used both as an Accepted callback and as a BackFunction; the tag is cast to ScrollText
		/// and throws InvalidCastException if it holds anything else.
		/// </summary>
		private void ClearHighScoreScroller(object tag)
		{
			Menu.Control.ScrollText scroller = (Menu.Control.ScrollText)tag;
			scroller.Message = "               ";
		}

		/// <summary>
		/// Builds a "bonus" dialog holding return, cheats and credits entries; with two rows its
		/// first Y is (270 - 64)/2 = 103.
		/// </summary>
		private void NewBonus(Gfx.Assets assets)
		{
			int width = 300;

			int itemCount = 2;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			Menu.DialogBase title = new Menu.DialogBase(dialogMngr, "bonus", new Menu.DialogPointerCog(assets));

			title.SetBack("title");

			title.AddControl(new Menu.Control.CogToMenu(assets, "return", "icon/back",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"title", width, "To Main Menu", true, false));
			itemStartPos += itemSize;


			title.AddControl(new Menu.Control.CogToMenu(assets, "cheats", "icon/menuforward",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"cheats", width, "Silliness", false, true));
			itemStartPos += itemSize;

			title.AddControl(new Menu.Control.CogToMenu(assets, "credits", "icon/menuforward",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"credits", width, "Credits", true, true));
			itemStartPos += itemSize;

			title.LinkV(new string[]{
            "return", "cheats", "credits"});
			title.SetSelected("return");
		}

		private void NewOptions(Data.Options options, Gfx.Assets assets, MyApp game)
		{
			int width = 300;

			int itemCount = 3;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			// Three rows give Y = 87, so return, volume, stretch_image and smooth_pixels sit at
			// 87, 119, 151 and 183.
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			Menu.DialogBase title = new Menu.DialogBase(dialogMngr, "options", new Menu.DialogPointerCog(assets));

			title.SetBack("title");
			// Leaving by back or through the return button both call AttemptSave with the game
			// object.
			title.SetBackFunction(new Menu.DialogBase.BackFunction(AttemptSave), game);

			Menu.Control.CogToMenu toMenu = new Menu.Control.CogToMenu(assets, "return", "icon/back",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"title", width, "To Main Menu", true, false);
			toMenu.OnAccepted = new Menu.Control.Cog.Accepted(AttemptSave);
			toMenu.OnAcceptedData = game;
			title.AddControl(toMenu);
			itemStartPos += itemSize;

			Menu.Control.CogMultiOptions multiOption;

			multiOption = new Menu.Control.CogMultiOptions(assets, "volume", "icon/menumulti",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, false, 4, "Volume 0%", "Volume 25%", "Volume 50%", "Volume 75%", "Volume 100%");
			multiOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(VolumeChanged);
			multiOption.ValueRequested += new Menu.Control.CogMultiOptions.OnValueRequested(VolumeRequested);
			multiOption.Tag = options;
			title.AddControl(multiOption);
			itemStartPos += itemSize;

			// When the screen resolution already upscales exactly, the third choice is left out,
			// leaving two stretch choices.
			if (game.IsScreenResPerfectUpscale)
			{
				multiOption = new Menu.Control.CogMultiOptions(assets, "stretch_image", "icon/menumulti",
					(int)itemStartPos.X, (int)itemStartPos.Y,
					width, true, 0, "Biggest Pixels", "Tiny Square Pixels");
			}
			else
			{
				multiOption = new Menu.Control.CogMultiOptions(assets, "stretch_image", "icon/menumulti",
					(int)itemStartPos.X, (int)itemStartPos.Y,
					width, true, 0, "Biggest Pixels", "Tiny Square Pixels", "Big Square Pixels");
			}
				
			multiOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(PixelSizeChanged);
			multiOption.ValueRequested += new Menu.Control.CogMultiOptions.OnValueRequested(PixelSizeRequested);
			multiOption.Tag = options;
			title.AddControl(multiOption);
			itemStartPos += itemSize;

			// The initial state is read from options.Bools["smooth_pixels"].
			Menu.Control.CogBool boolOption = new Menu.Control.CogBool(assets, "smooth_pixels", "icon/menuboolean", 
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Smooth Pixels", false,
				options.Bools["smooth_pixels"]);
			boolOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(BoolOptionChanged);
			boolOption.ValueRequested += new Menu.Control.CogMultiOptions.OnValueRequested(BoolOptionRequested);
			boolOption.Tag = options;
			title.AddControl(boolOption);
			itemStartPos += itemSize;

			title.LinkV(new string[]{
            "return", "volume", "stretch_image", "smooth_pixels"});
			title.SetSelected("return");
		}
		
		/// <summary>
		/// data must be a MyApp or the cast throws.
		/// </summary>
		private void AttemptSave(object data)
		{
			MyApp myGame = (MyApp)data;
			myGame.RubbishConvenientSave();
		}

		/// <summary>
		/// The Requested/Changed pairs read and write options under the control's Name, so control
		/// names such as "volume" and "cheat1" double as option keys.
		/// </summary>
		private int VolumeRequested(Menu.Control.CogMultiOptions sender)
		{
			Data.Options options = (Data.Options)sender.Tag;
			return options.Ints[sender.Name];
		}
		private bool VolumeChanged(Menu.Control.CogMultiOptions sender, int requestedIdx, string[] optionTexts)
		{
			Data.Options options = (Data.Options)sender.Tag;
			options.Ints[sender.Name] = requestedIdx;
			options.IsDirty = true;
			// The volume is set to the raw choice index from 0 to 4, not to a percentage;
			// returning true accepts the change.
			audio.GlobalVolume = requestedIdx;
			return true;
		}

		private int PixelSizeRequested(Menu.Control.CogMultiOptions sender)
		{
			Data.Options options = (Data.Options)sender.Tag;
			return options.Ints[sender.Name];
		}
		private bool PixelSizeChanged(Menu.Control.CogMultiOptions sender, int requestedIdx, string[] optionTexts)
		{
			Data.Options options = (Data.Options)sender.Tag;
			options.Ints[sender.Name] = requestedIdx;
			options.IsDirty = true;
			return true;
		}

		private int BoolOptionRequested(Menu.Control.CogMultiOptions sender)
		{
			Data.Options options = (Data.Options)sender.Tag;
			// Bools map to indices 0 and 1, and BoolOptionChanged treats only index 1 as true.
			return options.Bools[sender.Name] ? 1 : 0;
		}
		private bool BoolOptionChanged(Menu.Control.CogMultiOptions sender, int requestedIdx, string[] optionTexts)
		{
			Data.Options options = (Data.Options)sender.Tag;
			options.Bools[sender.Name] = requestedIdx == 1;
			options.IsDirty = true;
			return true;
		}

		private void NewCheats(Data.Options options, Gfx.Assets assets)
		{
			int width = 300;

			int itemCount = 4;

			Vector2 itemSize = new Vector2(0, 2 * 16);
			// Four rows give a start Y of 71; the five controls sit at 71 through 199.
			Vector2 itemStartPos = new Vector2((480f - itemSize.X * itemCount) / 2f, (270f - itemSize.Y * itemCount) / 2f);

			Menu.DialogBase title = new Menu.DialogBase(dialogMngr, "cheats", new Menu.DialogPointerCog(assets));

			title.SetBack("title");
			title.AddControl(new Menu.Control.CogToMenu(assets, "return", "icon/back",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				"title", width, "To Main Menu", true, false));
			itemStartPos += itemSize;

			Menu.Control.CogCheat cheatOption;

			// Each cheat control is given `this` and wired only to BoolOptionChanged, which stores
			// the flag under its name for Update to read at level start.
			cheatOption = new Menu.Control.CogCheat(assets, "cheat1", "icon/menuboolean",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Bright Eyes", "Finish 4 Rescues", false, this);
			cheatOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(BoolOptionChanged);
			cheatOption.Tag = options;
			title.AddControl(cheatOption);
			itemStartPos += itemSize;

			cheatOption = new Menu.Control.CogCheat(assets, "cheat3", "icon/menuboolean",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Sea Sickness", "6 Gold Medals", true, this);
			cheatOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(BoolOptionChanged);
			cheatOption.Tag = options;
			title.AddControl(cheatOption);
			itemStartPos += itemSize;

			cheatOption = new Menu.Control.CogCheat(assets, "cheat4", "icon/menuboolean",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Laxative", "8 Gold Medals", false, this);
			cheatOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(BoolOptionChanged);
			cheatOption.Tag = options;
			title.AddControl(cheatOption);
			itemStartPos += itemSize;

			cheatOption = new Menu.Control.CogCheat(assets, "cheat5", "icon/menuboolean",
				(int)itemStartPos.X, (int)itemStartPos.Y,
				width, "Rainbow", "Finish All Rescues", true, this);
			cheatOption.Changed += new Menu.Control.CogMultiOptions.OnChanged(BoolOptionChanged);
			cheatOption.Tag = options;
			title.AddControl(cheatOption);
			itemStartPos += itemSize;

			title.LinkV(new string[]{"return", "cheat1", "cheat3", "cheat4", "cheat5"});
			title.SetSelected("return");
		}

		/// <summary>
		/// The credits dialog uses fixed positions and a bouncing scroller at Y 200.
		/// </summary>
		private void NewCredits(Gfx.Assets assets)
		{
			Menu.DialogBase credits = new Menu.DialogBase(dialogMngr, "credits", new Menu.DialogPointerCog(assets));
			credits.AddControl(new Menu.Control.CogCredits(assets, "return", "icon/back", 240, 71, "title", 300, "To Bonus Menu", true, false));
			credits.SetBack("title");

			int yAt = 200;
			credits.AddControl(new Menu.Control.Text(assets, "text", "Developed by Belrenex Games", 48, 100, "debug"));
			credits.AddControl(new Menu.Control.Text(assets, "text2", "aahgames.example", 48, 124, "debug3"));

			Menu.Control.ScrollText scroller = new Menu.Control.ScrollText(assets, "scroller", "Game by Sam Porter. Main character portraits by Jo Fielding (portraits.example). Music by Chris Lane (music.example). Thanks to all entries in the deviantART portrait competition!", 0, yAt, 480);
			scroller.Bounce = true;
			credits.AddControl(scroller);

			credits.SetSelected("return");
		}

		private void cogToMenus_OnActivated(Menu.Control.CogToMenus sender)
		{
			// Tag is cast to Unlocks, so it must hold one; the menu opened is always choose_level.
			Gameplay.Unlocks unlocks = (Gameplay.Unlocks)sender.Tag;
			string nextMenu = "choose_level";
			sender.ParentDialog.DialogMngr.OpenMenu(nextMenu, true);
		}

		/// <summary>
		/// Builds the "cheatchar" dialog with character animations drawn early; leaving it saves
		/// through AttemptSave, like the options dialog.
		/// </summary>
		private void NewCharUnlock(Gfx.Assets assets)
		{
			Menu.DialogBase dialog = new Menu.DialogBase(dialogMngr, "cheatchar", new Menu.DialogPointerCog(assets));

			dialog.UsesAnims = Menu.DialogBase.AnimTypes.Character;
			dialog.RenderAnimsEarly = true;
			dialog.SetBack("title");
			dialog.SetBackFunction(new Menu.DialogBase.BackFunction(AttemptSave), game);
			Menu.Control.CogToMenu toMenu = new Menu.Control.CogToMenu(assets, "return", "icon/back", 240, 71, "title", 300, "To Main Menu", true, true);
			toMenu.OnAccepted = new Menu.Control.Cog.Accepted(AttemptSave);
			toMenu.OnAcceptedData = game;
			dialog.AddControl(toMenu);


			// The three text lines are 32 apart, at Y 140, 172 and 204.
			int yAt = 140;
			Vector2 itemSize = new Vector2(0, 2 * 16);

			dialog.AddControl(new Menu.Control.Text(assets, "text1", "Hello there", 48, yAt, "debug"));
			yAt += (int)itemSize.Y;

			dialog.AddControl(new Menu.Control.Text(assets, "text2", "Hello there2", 48, yAt, "debug3"));
			yAt += (int)itemSize.Y;

			dialog.AddControl(new Menu.Control.Text(assets, "text3", "Hello there3", 48, yAt, "debug3"));

			dialog.SetSelected("return");
		}

		#endregion

		/// <summary>
		/// Reads Guide.IsTrialMode each time it runs; outside trial mode the scroller is set to
		/// spaces.
		/// </summary>
		private void SetBeggingScroller(object tag)
		{
			Menu.Control.ScrollText scroller = (Menu.Control.ScrollText)tag;

			if (Guide.IsTrialMode)
			{
				scroller.Message = "Please buy this game. It's cheaper than rhinoplasty. It's cheaper than 10 ferrets. It's cheaper than moon travel. It's cheaper than a free lunch. It's cheaper than drilling to the centre of the Earth to find a lost continent. That has dinosaurs. Dinosaurs are so cool.     Dinosaurs.";
			} 
			else
			{
				scroller.Message = "              ";
			}
		}
	}
}
