/*
 * Picks the first scene, Menu unless the first argument names another, and turns each input line
 * into a call on Player or Host, writing any output to standard output. A command that throws,
 * such as one missing a word or carrying a bad number, prints its message after '? ', and reading
 * goes on until input ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The host's part: builds a scene, then passes on the commands typed on standard input, one a line
public static class Program
{
	public static void Main(string[] args)
	{
		// Without ROLLME_DATA, saved data goes to RollMeData under the working directory.
		Application.persistentDataPath = Environment.GetEnvironmentVariable("ROLLME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "RollMeData");
		Player.Start(args.Length > 0 ? args[0] : "Menu");
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				if (words.Length > 0) Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	private static void Run(string[] words)
	{
		switch (words[0])
		{
		case "tap": Player.Tap(words[1]); break;
		case "swipe": Player.Swipe(words[1], words[2]); break;
		case "drag": Player.Drag(words[1], words[2]); break;
		case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
		// Invariant culture, so wait 0.5 reads the same in any locale.
		case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
		// The argument is the rest of the line rejoined with single spaces, or empty when only
		// three words are given.
		case "send": Player.Send(words[1], words[2], string.Join(" ", words.Skip(3))); break;
		case "show":
			Console.WriteLine("scene: " + Application.loadedLevelName);
			foreach (GameObject go in Player.Objects(o => o.GetComponent<TextMesh>() != null)) Console.WriteLine(go.name + ": " + go.GetComponent<TextMesh>().text);
			break;
		case "objects":
			foreach (GameObject go in Player.Objects(o => o.tag == words[1])) Console.WriteLine(go.name + " " + go.transform.position);
			break;
		default: Console.WriteLine("? commands: tap NAME, swipe NAME DIRECTION, drag NAME TARGET, key KEY, wait SECONDS, send NAME METHOD ARG, show, objects TAG"); break;
		}
	}
}
