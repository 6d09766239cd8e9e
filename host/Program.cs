using System;
using UnityEngine;

namespace FendaTo.Host
{
	/// <summary>
	/// The start: plays the engine's part for the game. Each line typed is entered into the focused
	/// input field and Return pressed; a line "/Key" presses that key (e.g. /Escape, /E, /F12),
	/// "/Key seconds" holds it ("/W+LeftShift 2" holds both), "/type text" types without Return,
	/// "/click name" clicks a control of the open views by name or label, "/hover name" and
	/// "/drag name dx dy" move the pointer, "/look dx dy" moves the mouse for one frame, and
	/// "/set name value" moves a slider.
	/// After each line the new text on screen is printed.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var game = new HostGame();
			game.Boot();
			Console.Write(game.TakeNewText());
			string line;
			while (!Application.isQuitting && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				game.Enter(line);
				Console.Write(game.TakeNewText());
			}
		}
	}
}
