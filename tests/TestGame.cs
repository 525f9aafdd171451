/*
 * What the tests share: the game booted by example/'s own code in a fresh data folder and run for a
 * second, so that every Start has run; files of the repository; the game's log.html.
 */
using System;
using System.IO;
using Example;

static class TestGame {
	/// <summary>A new data folder; with tutorialDone it holds an empty tutorial list, so the game
	/// starts without the tutorial, whose speech panel takes the taps while it shows.</summary>
	public static string NewFolder(bool tutorialDone = false) {
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		if (tutorialDone) {
			File.WriteAllText(Path.Combine(data, "tutorials.xml"), "<ArrayOfTutorialXml />");
		}
		return data;
	}

	/// <summary>Boots the game in data (a new folder when null) and runs its first second.</summary>
	public static string Boot(string data = null, bool tutorialDone = false) {
		data = data ?? NewFolder(tutorialDone);
		Game.Boot(data);
		Game.Run(1);
		return data;
	}

	/// <summary>A file of the repository, found by walking up from the test binaries.</summary>
	public static string RepoFile(string relative) {
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
			string path = Path.Combine(d.FullName, relative);
			if (File.Exists(path)) {
				return path;
			}
		}
		throw new FileNotFoundException(relative);
	}

	/// <summary>log.html as far as the game has written it.</summary>
	public static string Log(string data) {
		using (FileStream stream = new FileStream(Path.Combine(data, "log.html"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
			return new StreamReader(stream).ReadToEnd();
		}
	}
}
