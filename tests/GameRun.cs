using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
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

		/// <summary>The static fields of the game's types as they were when the program started.</summary>
		static readonly Dictionary<FieldInfo, object> initialStatics = InitialStatics();

		static Dictionary<FieldInfo, object> InitialStatics()
		{
			var values = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(TextQuest.Global).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral) continue;
					object value = field.GetValue(null);
					// Collections are kept as a copy of their first content.
					if (value is IDictionary dictionary) value = new Hashtable(dictionary);
					else if (value is IList list && !(value is Array)) value = new ArrayList(list);
					values[field] = value;
				}
			}
			return values;
		}

		static void ResetStatics()
		{
			foreach (var pair in initialStatics)
			{
				object current = pair.Key.GetValue(null);
				if (pair.Value is Hashtable entries && current is IDictionary dictionary)
				{
					dictionary.Clear();
					foreach (DictionaryEntry entry in entries) dictionary.Add(entry.Key, entry.Value);
				}
				else if (pair.Value is ArrayList items && current is IList list)
				{
					list.Clear();
					foreach (object item in items) list.Add(item);
				}
				else if (!pair.Key.IsInitOnly && !(pair.Value is Hashtable || pair.Value is ArrayList))
				{
					pair.Key.SetValue(null, pair.Value);
				}
			}
		}

		public GameRun(bool boot = true)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
			EngineHost.Reset();
			ResetStatics();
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
