// A stand-in for XNA's gamer services (sign-in and store), which MonoGame lacks; only what the game
// calls, not the service rebuilt. One local profile, named after the machine's user, signs in on
// PlayerIndex.One when the component starts; the game counts as unpaid (trial mode).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

[assembly: InternalsVisibleTo("IxviLix.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game) { }

		public override void Initialize()
		{
			SignedInGamer.SignIn(new SignedInGamer { Gamertag = Environment.UserName, PlayerIndex = PlayerIndex.One });
		}
	}

	public static class Guide
	{
		public static bool IsVisible { get { return false; } }

		/// <summary>
		/// True: the game is not paid for. Nothing in the game changes it; only tests set it false.
		/// </summary>
		public static bool IsTrialMode { get; internal set; } = true;
	}

	public enum GamerPresenceMode { AtMenu }

	public class GamerPresence
	{
		public GamerPresenceMode PresenceMode;
		public int PresenceValue;
	}

	public class GamerProfile { }

	public class SignedInEventArgs : EventArgs { public SignedInGamer Gamer; }

	public class SignedOutEventArgs : EventArgs { public SignedInGamer Gamer; }

	public class SignedInGamer
	{
		public static event EventHandler<SignedInEventArgs> SignedIn;
		public static event EventHandler<SignedOutEventArgs> SignedOut;

		public string Gamertag;
		public PlayerIndex PlayerIndex;
		public GamerPresence Presence = new GamerPresence();

		internal static void SignIn(SignedInGamer gamer)
		{
			if (SignedIn != null)
				SignedIn(null, new SignedInEventArgs { Gamer = gamer });
		}

		/// <summary>
		/// The profile is local, so the callback runs before this returns.
		/// </summary>
		public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
		{
			var result = Task.FromResult(new GamerProfile());
			callback(result);
			return result;
		}

		public GamerProfile EndGetProfile(IAsyncResult result)
		{
			return ((Task<GamerProfile>)result).Result;
		}
	}
}
