/*
 * The start: plays the engine's part for the game and no more. Builds the prefabs and the scene
 * "Main" in code, runs frames at a fixed step for a given length of game time while delivering the
 * player's input from a file, then sends OnApplicationQuit (the game saves) and exits.
 *   dotnet run --project example -- [--data FOLDER] [--seconds 60] [--step 0.1] [--input FILE]
 * FOLDER is Application.persistentDataPath (default ./data); the input format is in InputScript.cs.
 */
using System;
using System.Globalization;

namespace Example {
	public static class Program {
		public static int Main(string[] args) {
			string data = "data", input = null;
			float seconds = 60, step = 0.1f;
			for (int i = 0; i < args.Length; i++) {
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i]) {
				case "--data": data = value; i++; break;
				case "--input": input = value; i++; break;
				case "--seconds": seconds = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
				case "--step": step = float.Parse(value, CultureInfo.InvariantCulture); i++; break;
				default:
					Console.Error.WriteLine("usage: Example [--data FOLDER] [--seconds 60] [--step 0.1] [--input FILE]");
					return 2;
				}
			}
			InputScript script = input != null ? InputScript.Load(input) : new InputScript();
			Game.Boot(System.IO.Path.GetFullPath(data));
			script.Run(seconds, step);
			Game.Quit();
			Console.WriteLine("Ran " + Game.Elapsed.ToString("0.#", CultureInfo.InvariantCulture) + " s of game time; data in " + UnityEngine.Application.persistentDataPath
				+ "; " + Game.Exceptions.Count + " exception(s), " + Game.Errors.Count + " error(s) logged");
			return 0;
		}
	}
}
