using System;
using System.IO;
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the example's scene on a fresh data folder and reads what the game prints
public abstract class Scene : IDisposable {
	readonly string data = Path.Combine(Path.GetTempPath(), "tunnelrush-test-" + Guid.NewGuid());
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();

	protected Scene() {
		Environment.SetEnvironmentVariable("TUNNELRUSH_DATA", data);
		Console.SetOut(output);
		Launch();
	}

	// No run may log an error: the engine stand-in logs what a script throws
	public void Dispose() {
		Console.SetOut(console);
		Directory.Delete(data, true);
		Assert.DoesNotContain("Error:", output.ToString());
	}

	protected static GameManager Game { get { return GameManager.Instance; } }
	protected static PlayerControl Player { get { return GameManager.Player; } }

	// Starts the app: Awake, Start and a second of frames
	protected void Launch() {
		TunnelScene.Build();
		Do("wait 1");
	}

	// Quits the app and starts it again
	protected void Relaunch() {
		Do("quit");
		Launch();
	}

	protected static void Do(params string[] lines) {
		foreach (string line in lines)
			Program.Run(line);
	}

	// Starts a run from the main menu; an invincible player flies on whatever is in the way
	protected void StartRun(bool invincible = false) {
		Do("send GameManager OnStartGamePressed", "wait 1");
		Player.isInvincible = invincible;
	}

	// Puts a box on the player's way, a little ahead
	protected static GameObject PutAhead(string name, int layer = 0) {
		GameObject box = new GameObject(name) { layer = layer };
		box.transform.localPosition = Player.transform.position + new Vector3(0, 0, 1.5f);
		box.AddComponent<Collider>();
		return box;
	}

	int read;

	// What was printed since the last call
	protected string Printed() {
		string text = output.ToString().Substring(read);
		read += text.Length;
		return text;
	}

	protected static string Screens() {
		return string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<MenuScreen>(), s => s.gameObject.name));
	}
}
