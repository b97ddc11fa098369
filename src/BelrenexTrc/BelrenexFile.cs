/*
 * Keeps options and per-level high scores in a line-based text file on a shared save device, with
 * each section introduced by a marker line. Load and Save park their arguments in fields for the
 * stream callbacks DoLoad and DoSave, then clear them. Reading mirrors writing, so section and
 * level order must stay in step between the two.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using EasyStorage;
using IxviLix.Gameplay;
using IxviLix.Data;

namespace IxviLix.BelrenexTrc
{
	public class BelrenexFile
	{
		public BelrenexSharedSaveDevice saveDevice;
		private Options options;
		private List<Level> levels;
		
		public BelrenexFile(Game game)
		{
			saveDevice = new BelrenexSharedSaveDevice("Belrenex Impossible Rescue (save data)");
			game.Components.Add(saveDevice);
			// Both handlers answer Force instead of accepting the cancel or disconnect.
			saveDevice.DeviceSelectorCanceled   += (s,e)=>{e.Response=SaveDeviceEventResponse.Force;};
			saveDevice.DeviceDisconnected       += (s,e)=>{e.Response=SaveDeviceEventResponse.Force;};
		}
		
		public void ChooseStorage(PlayerIndex playerIndex)
		{
			saveDevice.PlayerIndex=playerIndex;
			saveDevice.PromptForDevice();
		}
	
		public void Load(List<Level> levels, Options options)
		{
			this.levels = levels;
			this.options = options;
				saveDevice.Load("sam test 1",DoLoad);
			this.levels = null;
			this.options = null;
		}
		
		private void DoLoad(System.IO.Stream stream)
		{
			var reader = new System.IO.StreamReader(stream);
			
			// Stays -1 for the loaders if a section comes before the version line.
			int version=-1;
			string line=reader.ReadLine();
			// A file that ends without the end marker stops at its last line.
			while(line!=null && line!="#end")
			switch(line)
			{
			case "#end":break;
			case "#version":
				version=int.Parse(reader.ReadLine());
				// Any version other than 2 is rejected.
				if(version!=2) throw new Exception();
				line=reader.ReadLine();
				break;
			case "#options":
				// The options loader reads its own section and returns the next unread line.
				line =options.Load(reader,version);
				break;
			case "#highscores":
				// Levels must match the saved list in order and in which ones have HighScores.
				foreach (Level level in levels)
					if(level.HighScores!=null)
						level.HighScores.Load(reader,version);
				line=reader.ReadLine();
				break;
			default:
				// An unknown line is passed over.
				line=reader.ReadLine();
				break;
			}
			
			reader.Close();
		}
		
		public void Save(List<Level> levels, Options options)
		{
			this.levels = levels;
			this.options = options;
				saveDevice.Save("sam test 1",DoSave);
			this.levels = null;
			this.options = null;
		}
		
		private void DoSave(System.IO.Stream stream)
		{
			var file = new System.IO.StreamWriter(stream);
			
			file.WriteLine("#version");
			file.WriteLine("2");
			file.WriteLine("#options");
			options.Save(file);
			file.WriteLine("#highscores");
			foreach (Level level in levels)
				if(level.HighScores!=null)
					level.HighScores.Save(file);
			file.WriteLine("#end");
			
			file.Close();
		}
	}
}
