/*
 * Carries one frame's update inputs: the elapsed time and the shared input manager.
 */
namespace IxviLix.Data
{
	public class Update
	{
		public float Delta;
		public InputMngr Input;
	}
}
