using System;
using System.IO;
using System.Linq;

/// <summary>Runs the start program's builders and host loop for a test, with saves in a fresh folder.</summary>
public static class Harness {
	public static string DataPath;

	public static void FreshData() {
		DataPath = Path.Combine(Path.GetTempPath(), "kg-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
	}

	/// <summary>Fresh save folder, then the scene loaded as the start program loads it.</summary>
	public static string Begin(string scene, bool keepData = false) {
		if (!keepData || DataPath == null) FreshData();
		StartApp.Begin(scene);
		return UnityEngine.Host.ScreenText();
	}

	/// <summary>One start command; returns the screen after it.</summary>
	public static string Do(string command) { return StartApp.Command(command); }

	/// <summary>A route step's commands, split at ';'; returns the screen after the last.</summary>
	public static string Type(string commands) {
		string screen = "";
		foreach (string c in commands.Split(';')) screen = Do(c.Trim());
		return screen;
	}

	public static KG2.EnvironmentController Env => KG2.EnvironmentController.Instance;
	public static string[] Errors => UnityEngine.Host.Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")).ToArray();
	public static KG2.TimeOfDay Time => UnityEngine.Object.FindObjectOfType<KG2.WorldEventManager>().time;
}
