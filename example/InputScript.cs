/*
 * The player's input from a plain text file, one timed event a line:
 *   <time> <kind> <args>      time in game seconds since boot; '#' starts a comment
 * Kinds:
 *   touch began|moved|stationary|ended X Y   one finger at screen point X Y (pixels, origin bottom left)
 *   tap X Y                                  touch began then ended
 *   drag X1 Y1 X2 Y2 [SECONDS]               touch down, move, release (default 0.5 s)
 *   tap-tile X/Y                             tap the screen point of tile Y on island X
 *   drag-tile X1/Y1 X2/Y2 [SECONDS]          drag from the ground of one tile to another's (pans, collects stock)
 *   drag-cloud N|NAME X/Y [SECONDS]          drag cloud N of CloudManager.CloudsInGame (or named) onto tile X/Y
 *                                            (the finger ends over the tile at the cloud's height)
 *   pinch X Y D1 D2 [SECONDS]                two fingers around X Y from D1 to D2 pixels apart (D2 > D1 zooms in)
 *   action NAME                              press the open cloud canvas button of the action NAME
 *                                            (or of the first action whose icon is NAME, e.g. Rain)
 *   button NAME                              press the active button named NAME (or ending in path NAME)
 *   slider NAME VALUE                        set the active slider named NAME (or ending in path NAME) to VALUE
 *   speech                                   press the tutorial speech panel's button
 *   key KEY                                  a key press (UnityEngine.KeyCode name, e.g. L)
 *   pause | resume                           OnApplicationPause(true|false); from a pause to the next resume
 *                                            no frame runs and their real time passes (sleep)
 * Events run in time order; one that takes frames (tap, drag) moves the clock on by them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example {
	public class InputScript {
		public class Event {
			public float time;
			public string kind;
			public string[] args;
			public int line;
		}

		public readonly List<Event> events = new List<Event>();

		public static InputScript Load(string path) {
			return Parse(File.ReadAllLines(path));
		}

		public static InputScript Parse(IEnumerable<string> lines) {
			InputScript script = new InputScript();
			int n = 0;
			foreach (string raw in lines) {
				n++;
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0) {
					continue;
				}
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 2) {
					throw new FormatException("Line " + n + ": expected '<time> <kind> <args>': " + raw);
				}
				script.events.Add(new Event { time = F(words[0]), kind = words[1].ToLowerInvariant(), args = words[2..], line = n });
			}
			script.events.Sort((a, b) => a.time != b.time ? a.time.CompareTo(b.time) : a.line.CompareTo(b.line));
			return script;
		}

		/// <summary>Plays the events and steps frames of step seconds until seconds of game time have
		/// passed since boot. From a pause to the next resume no frame runs: the real time between
		/// them passes (sleep), then the clock moves on to the resume.</summary>
		public void Run(float seconds, float step) {
			Game.StepSeconds = step;
			bool touched = false, paused = false;
			foreach (Event e in events) {
				if (paused && e.kind == "resume") {
					Game.Wait(Mathf.Min(e.time, seconds) - Game.Elapsed);
				}
				while ((Game.Elapsed + step / 2 < Mathf.Min(e.time, seconds) || touched) && !paused && !Host.QuitRequested) {
					Game.Step(step);
					touched = false;
				}
				if (e.time > seconds || Host.QuitRequested) {
					break;
				}
				touched = Execute(e);
				paused = e.kind == "pause" || paused && e.kind != "resume";
			}
			if (!paused) {
				Game.Run(seconds - Game.Elapsed, step);
			}
		}

		/// <summary>Runs one event; true when it set a touch that needs a frame before the next.</summary>
		static bool Execute(Event e) {
			string[] a = e.args;
			switch (e.kind) {
			case "touch":
				Game.SetTouch((TouchPhase)Enum.Parse(typeof(TouchPhase), a[0], true), new Vector2(F(a[1]), F(a[2])));
				return true;
			case "tap":
				Game.Tap(new Vector2(F(a[0]), F(a[1])));
				break;
			case "drag":
				Game.Drag(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? F(a[4]) : 0.5f);
				break;
			case "tap-tile":
				Game.TapTile(Tile(a[0])[0], Tile(a[0])[1]);
				break;
			case "drag-tile":
				Game.Drag(Game.ToScreen(Game.TilePosition(Tile(a[0])[0], Tile(a[0])[1])), Game.ToScreen(Game.TilePosition(Tile(a[1])[0], Tile(a[1])[1])), a.Length > 2 ? F(a[2]) : 0.5f);
				break;
			case "drag-cloud":
				Game.DragCloud(a[0], Tile(a[1])[0], Tile(a[1])[1], a.Length > 2 ? F(a[2]) : 0.5f);
				break;
			case "pinch":
				Game.Pinch(new Vector2(F(a[0]), F(a[1])), F(a[2]), F(a[3]), a.Length > 4 ? F(a[4]) : 0.5f);
				break;
			case "action":
				Game.PressAction(a[0]);
				break;
			case "button":
				Game.PressButton(string.Join(" ", a));
				break;
			case "slider":
				Game.MoveSlider(a[0], F(a[1]));
				break;
			case "speech":
				Game.PressSpeech();
				break;
			case "key":
				Game.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true));
				break;
			case "pause":
				Game.Pause();
				break;
			case "resume":
				Game.Resume();
				break;
			default:
				throw new FormatException("Line " + e.line + ": unknown kind '" + e.kind + "'");
			}
			return false;
		}

		static float F(string s) {
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>"x/y" as two ints.</summary>
		static int[] Tile(string s) {
			string[] xy = s.Split('/');
			return new[] { int.Parse(xy[0]), int.Parse(xy[1]) };
		}
	}
}
