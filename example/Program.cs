// The start: does Unity's part. It builds the scene, starts the loop and turns typed lines into input and clicks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

public static class Program {
	/// <summary>
	/// Set only by a "quit" line; Main stops reading once it is true.
	/// </summary>
	static bool quit;

	public static void Main() {
		TunnelScene.Build();
		string line;
		// Reads until a quit line or the end of input; input that ends without one still gets
		// "quit", so EngineLoop.Quit runs once either way.
		while (!quit && (line = Console.ReadLine()) != null)
			Run(line);
		if (!quit)
			Run("quit");
	}

	// Follows one typed line; a line it can't follow says so and the game goes on
	public static void Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		// Counts the words a line needs, the command included: send needs 3, the other four named
		// here need 2, and any other command needs 1, so unknown ones reach the default case. For
		// example "send Player" has 2 of 3 words and is refused.
		int needs = Array.IndexOf(new[] { "send", "toggle", "key", "steer", "wait" }, words[0]) < 0 ? 1 : words[0] == "send" ? 3 : 2;
		if (words.Length < needs) {
			Console.WriteLine("'" + words[0] + "' needs " + (needs - 1) + (needs == 2 ? " argument" : " arguments"));
			return;
		}
		// Looked up for every line that has a second word; GameObject.Find only sees active
		// objects, hence the "on view" message.
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		float number = 0;
		// Invariant culture, so "0.5" parses the same under every system locale.
		bool isNumber = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		switch (words[0]) {
			case "send":
			case "toggle":
				if (target == null)
					Console.WriteLine("no object named " + words[1] + " on view");
				else if (words[0] == "send")
					target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
				else if (target.GetComponent<Toggle>() == null)
					Console.WriteLine(words[1] + " is not a toggle");
				else
					target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(words[1], out key))
					Console.WriteLine("no key named " + words[1]);
				else {
					// A 1/60 s frame follows at once, so scripts get a frame in which to see the
					// key before the next line is read.
					EngineLoop.ReleaseKey(key);
					EngineLoop.Frame(1f / 60);
				}
				break;
			case "steer":
			case "wait":
				if (!isNumber)
					Console.WriteLine(words[1] + " is not a number");
				else if (words[0] == "steer")
					EngineLoop.Steer(number);
				else
					EngineLoop.Run(number);
				break;
			case "look":
				Look();
				break;
			case "pause":
			case "resume":
				// Both words share one call; the flag is true only for pause.
				EngineLoop.Pause(words[0] == "pause");
				break;
			case "quit":
				EngineLoop.Quit();
				quit = true;
				break;
			default:
				Console.WriteLine("unknown line: " + line);
				break;
		}
	}

	// What the screen shows
	static void Look() {
		// FindObjectsOfType returns only active objects, so hidden screens, texts and images are
		// left out; empty texts and images without a sprite are skipped too.
		Console.WriteLine("screens: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<MenuScreen>().Select(s => s.gameObject.name)));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
			Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
			Console.WriteLine("  " + image.gameObject.name + ": " + image.sprite.name);
		Console.WriteLine("toggles on: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Toggle>().Where(t => t.isOn).Select(t => t.gameObject.name)));
		Console.WriteLine("skybox: " + (RenderSettings.skybox != null ? RenderSettings.skybox.name : "none"));
		Console.WriteLine("tunnel: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<LevelSection>().Select(s => s.gameObject.name + " " + s.overrrideTunnelTexture.name)));
	}
}
