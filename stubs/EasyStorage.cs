// A stand-in for EasyStorage, the outside XNA save-device library, which no registry serves; only
// what the game calls. Here the storage device is a folder: IXVILIX_SAVE_DIR if that is set, else
// <LocalApplicationData>/IxviLix/<storage container name> (~/.local/share/IxviLix/... on Linux).
// There is no selector to cancel and nothing to pull out, so the two events are never raised.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
	public enum SaveDeviceEventResponse { Prompt, Force }

	public class SaveDeviceEventArgs : EventArgs
	{
		public SaveDeviceEventResponse Response;
		public PlayerIndex PlayerToPrompt;
	}

	public class SaveDevice : GameComponent
	{
		string folder;

		public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
		public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

		/// <summary>
		/// True once PromptForDevice has picked the folder.
		/// </summary>
		public bool HasValidStorageDevice { get; private set; }

		protected SaveDevice(string folder) : base(null)
		{
			this.folder = folder;
		}

		/// <summary>
		/// Picks the folder at once for whichever player is asked, so the device is valid by the
		/// caller's next check.
		/// </summary>
		public void PromptForDevice()
		{
			HasValidStorageDevice = true;
		}

		protected virtual void PrepareEventArgs(SaveDeviceEventArgs args) { }

		public void Save(string fileName, Action<Stream> saveAction)
		{
			Directory.CreateDirectory(folder);
			using (var stream = File.Create(Path.Combine(folder, fileName)))
				saveAction(stream);
		}

		/// <summary>
		/// A file never saved is not read, so the caller's data stays as it was.
		/// </summary>
		public void Load(string fileName, Action<Stream> loadAction)
		{
			string path = Path.Combine(folder, fileName);
			if (File.Exists(path))
				using (var stream = File.OpenRead(path))
					loadAction(stream);
		}
	}

	public class SharedSaveDevice : SaveDevice
	{
		public SharedSaveDevice(string storageContainerName)
			: base(Environment.GetEnvironmentVariable("IXVILIX_SAVE_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxviLix", storageContainerName)) { }
	}
}
