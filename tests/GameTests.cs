/*
 * Checks that a fresh game leaves the splash screen and opens press_start within 600 frames.
 */
using IxviLix.Gamestates;
using IxviLix.Menu;
using Xunit;

namespace IxviLix.Tests
{
	public class GameTests
	{
		[Fact]
		public void StartsThroughTheSplashIntoPressStart()
		{
			Harness.Run((app, frame) => !Harness.States(app).SplashScreen.IsActive && Harness.Page(app) == "press_start", 600);
		}
	}
}
