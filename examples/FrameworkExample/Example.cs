// The BelrenexGame framework's short example: a Game_Base with one state, which draws into a
// BelrenexGame.Gfx.RenderTarget through the Helper classes and hands it on as FinalRenderTarget;
// GameMngr_Single hosts it in a window twice the game's size.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IxviLix.BelrenexGame;
using IxviLix.BelrenexGame.Data;
using IxviLix.BelrenexGame.Helper;
using IxviLix.BelrenexGame.Mngr;
using IxviLix.BelrenexTrc;

namespace FrameworkExample
{
	/// <summary>
	/// The smallest use of Game_Base: a 480x270 game whose only state is filled in by Init and then
	/// made the first state.
	/// </summary>
	public class ExampleGame : Game_Base
	{
		public HelloState Hello = new HelloState();

		public ExampleGame() : base(new Point(480, 270)) { }

		public override void Init(Init init, Assets assets, BelrenexFile belrenexFile, BelrenexGamers belrenexGamers)
		{
			base.Init(init, assets, belrenexFile, belrenexGamers);
			Hello.Target = new IxviLix.BelrenexGame.Gfx.RenderTarget(init, Size, false);
			Hello.Font = debugFont;
			Hello.Square = assets.Textures["debug_16x16"];
			// Called after the state's fields are set, so the state has its target, font and
			// texture before it is first begun.
			SetFirstState(Hello);
		}
	}

	public class HelloState : State_Base
	{
		public IxviLix.BelrenexGame.Gfx.RenderTarget Target;
		public SpriteFont Font;
		public Texture2D Square;
		/// <summary>
		/// Begun counts calls to Begin and Updated counts calls to Update; Updated also sets where
		/// the square is drawn.
		/// </summary>
		public int Begun, Updated;

		public override void Begin(Update update) { Begun++; }

		public override State_Base Update(Update update)
		{
			Updated++;
			// Returning the state itself keeps the game in this state.
			return this;
		}

		public override void Render(Render render)
		{
			// Drawing goes into Target, not the window, until ClearCurrent; the finished target is
			// then handed on below.
			RenderTarget.SetCurrent(render, Target);
			Target.Clear(Color.CornflowerBlue);
			Sprites.Begin(render.Sprites);
			Text.Render(render.Sprites, Font, "Hello from Game_Base", new Point(8, 8), Color.White);
			// The square moves one pixel right per update and jumps back every 400: with Updated
			// at 405, x is 8 + 5 = 13.
			Sprites.ToXywh(render.Sprites, Square, 8 + Updated % 400, 40, 64, 64, Color.Yellow);
			Sprites.End(render.Sprites);
			RenderTarget.ClearCurrent(render);
			render.FinalRenderTarget = Target;
		}
	}

	public static class Program
	{
		public static void Main()
		{
			using (var game = new GameMngr_Single(new ExampleGame(), 2))
				game.Run();
		}
	}
}
