/*
 * Base for game states: Update returns the state to run next, by default itself.
 */
namespace IxviLix.BelrenexGame
{
	public class State_Base
	{
		public virtual void Begin(Data.Update update) { }
		public virtual void End(Data.Update update) { }
		public virtual State_Base Update(Data.Update update) { return this; }
		public virtual void Render(Data.Render render) { }
	}
}
