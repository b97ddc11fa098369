// Test helpers: runs the game as Program.Main does, a frame at a time through a component, and
// presses buttons on an SDL virtual game controller inside the game's own process.
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using IxviLix.Gamestates;
using IxviLix.Menu;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxviLix.Tests
{
	public static class Harness
	{
		/// <summary>
		/// Starts MyApp with its own empty save folder and runs it until step returns true for the
		/// frame count it is given, or fails after maxFrames.
		/// </summary>
		public static MyApp Run(Func<MyApp, int, bool> step, int maxFrames = 3000, params string[] args)
		{
			Environment.SetEnvironmentVariable("IXVILIX_SAVE_DIR", SaveDir = Path.Combine(Path.GetTempPath(), "ixvilix-test-" + Guid.NewGuid()));
			Mend();
			var app = new MyApp(args);
			Pad.Attach();
			bool done = false;
			Exception failed = null;
			// A failed check ends the run, so the game is disposed and the next test starts clean.
			app.Components.Add(new Stepper(app, (a, f) =>
			{
				try { return done = done || step(a, f); }
				catch (Exception e) { failed = e; return true; }
			}, maxFrames));
			try { app.Run(); }
			finally
			{
				app.Dispose();
				Pad.Detach();
				Mend();
			}
			if (failed != null)
				ExceptionDispatchInfo.Throw(failed);
			Assert.True(done, "the game did not get there in " + maxFrames + " frames");
			return app;
		}

		/// <summary>
		/// A disposed game leaves its GL context queued for the next game to delete, which crashes
		/// on Mesa, and OpenAL shut down; both are cleared so the next game in this process runs.
		/// </summary>
		static void Mend()
		{
			((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			typeof(SoundEffect).GetMethod("PlatformInitialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}

		public static string SaveDir;

		public static StateMngr States(MyApp app) { return Get<StateMngr>(app, "stateMngr"); }

		public static DialogMngr Menus(MyApp app) { return States(app).FrontEnd == null ? null : Get<DialogMngr>(States(app).FrontEnd, "dialogMngr"); }

		/// <summary>
		/// The name of the front end's fully open page, or null while none is.
		/// </summary>
		public static string Page(MyApp app)
		{
			DialogMngr menus = Menus(app);
			if (!States(app).FrontEnd.IsActive || Get(menus, "currentDialog") == null)
				return null;
			string name = Get<string>(menus, "currentDialog.Name");
			return menus.IsFullyOpen(name) ? name : null;
		}

		class Stepper : GameComponent
		{
			Func<MyApp, int, bool> step;
			int frame, maxFrames;

			public Stepper(MyApp app, Func<MyApp, int, bool> step, int maxFrames) : base(app)
			{
				this.step = step;
				this.maxFrames = maxFrames;
			}

			public override void Update(GameTime gameTime)
			{
				Pad.Update();
				if (step((MyApp)Game, frame++) || frame > maxFrames)
					Game.Exit();
			}
		}

		/// <summary>
		/// Reads a private field or property along a dotted path, e.g. "stateMngr.FrontEnd.state".
		/// </summary>
		public static object Get(object o, string path)
		{
			foreach (string name in path.Split('.'))
			{
				Type t = o.GetType();
				MemberInfo m = null;
				for (; m == null && t != null; t = t.BaseType)
					m = (MemberInfo)t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
						?? t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				o = m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
			}
			return o;
		}

		public static T Get<T>(object o, string path) { return (T)Get(o, path); }
	}

	/// <summary>
	/// An SDL virtual game controller on player one. Press holds a button for the given frames.
	/// </summary>
	public static class Pad
	{
		public enum B { A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder, Up, Down, Left, Right }

		const string Lib = "SDL2";
		static IntPtr joystick;
		static Dictionary<B, int> held = new Dictionary<B, int>();

		static Pad()
		{
			NativeLibrary.SetDllImportResolver(typeof(Pad).Assembly, (name, asm, path) =>
			{
				string local = Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0");
				return NativeLibrary.Load(File.Exists(local) && RuntimeInformation.ProcessArchitecture == Architecture.X64 ? local : "libSDL2-2.0.so.0");
			});
		}

		[DllImport(Lib)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
		[DllImport(Lib)] static extern Guid SDL_JoystickGetDeviceGUID(int index);
		[DllImport(Lib)] static extern unsafe void SDL_JoystickGetGUIDString(Guid guid, byte* buf, int size);
		[DllImport(Lib)] static extern int SDL_GameControllerAddMapping(string mapping);
		[DllImport(Lib)] static extern IntPtr SDL_JoystickOpen(int index);
		[DllImport(Lib)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
		[DllImport(Lib)] static extern unsafe int SDL_PushEvent(int* ev);
		[DllImport(Lib)] static extern void SDL_GameControllerUpdate();

		internal static void Detach() { joystick = IntPtr.Zero; keys.Clear(); }

		static Dictionary<int, int> keys = new Dictionary<int, int>();

		/// <summary>
		/// Holds a keyboard key, by its SDL key code ('p', or 0x40000045 for F12), as SDL key events,
		/// for the given updates once the game has taken it in (events are read once a tick).
		/// </summary>
		public static void Key(int sym, int frames = 2)
		{
			keys[sym] = frames;
			PushKey(0x300, sym);
		}

		static unsafe void PushKey(int type, int sym)
		{
			int* ev = stackalloc int[16];
			ev[0] = type;
			ev[3] = type == 0x300 ? 1 : 0;
			ev[5] = sym;
			SDL_PushEvent(ev);
		}

		public static unsafe void Attach()
		{
			held.Clear();
			int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
			byte* buf = stackalloc byte[64];
			SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), buf, 64);
			string guid = Marshal.PtrToStringAnsi((IntPtr)buf);
			SDL_GameControllerAddMapping(guid + ",Test Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,"
				+ "leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,");
			joystick = SDL_JoystickOpen(index);
		}

		/// <summary>
		/// The game reads the button down from its next update on, for the given updates
		/// (0 lets go at once).
		/// </summary>
		public static void Press(B button, int frames = 2)
		{
			held[button] = frames;
			SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(frames > 0 ? 1 : 0));
			SDL_GameControllerUpdate();
		}

		internal static void Update()
		{
			foreach (int k in new List<int>(keys.Keys))
				if (Keyboard.GetState().GetPressedKeyCount() > 0 && --keys[k] < 0)
				{
					keys.Remove(k);
					PushKey(0x301, k);
				}
			foreach (B b in new List<B>(held.Keys))
				if (--held[b] < 0)
				{
					held.Remove(b);
					SDL_JoystickSetVirtualButton(joystick, (int)b, 0);
					SDL_GameControllerUpdate();
				}
		}
	}
}
