using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FendaTo.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FendaTo.Tests
{
	/// <summary>
	/// A fresh start of the game in its own data folder, driven as the host drives it: as if the
	/// program had just been started, the game's static state is set back to its initial values.
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		public readonly HostGame Host = new HostGame();
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		public GameRun(bool boot = true)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			EngineHost.Reset();
			foreach (Type type in typeof(TextQuest.Global).Assembly.GetTypes().Where(t => t.TypeInitializer != null && !t.ContainsGenericParameters))
			{
				type.TypeInitializer.Invoke(null, null);
			}
			if (boot)
			{
				Host.Boot();
				Host.TakeNewText();
			}
		}

		/// <summary>Enters each line as the player would and returns the text that appeared.</summary>
		public string Enter(params string[] lines)
		{
			foreach (string line in lines)
			{
				Host.Enter(line);
			}
			return Host.TakeNewText();
		}

		/// <summary>From the title, a new game with the given name, up to the hero in the first level.</summary>
		public string NewGame(string name = "Hero")
		{
			return Enter("start", "new", name, "y", "n", "r", "b", "y", "y", "start");
		}

		public void Dispose()
		{
			EngineHost.Reset();
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
