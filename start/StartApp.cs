using System;
using System.Globalization;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>The engine's part: loads a scene, runs frames and turns typed commands into input.</summary>
public static class StartApp {
	/// <summary>Which game the splash screen leads to (start option --kg1).</summary>
	public static bool Kg1;
	/// <summary>The demo build (start option --demo): MasterScene's EnvironmentController lists the DEMO flag.</summary>
	public static bool Demo;

	public static void Begin(string scene) {
		Host.Reset();
		Builders.RegisterAll();
		SceneManager.LoadScene(scene);
		Host.Frame();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>A stick or arrow press: moves the UI selection and is read as the axis for one frame.</summary>
	static void Move(int dx, int dy) {
		UIInput.Move(dx, dy);
		InputFeed.SetAxis(dx != 0 ? "Horizontal" : "Vertical", dx + dy, 1 / 60f);
		Host.Frame();
	}

	/// <summary>A UI submit comes from the Interact button: it is held for 0.1 s and the UI acts in its first frame.</summary>
	static void WithInteract(Action ui) {
		InputFeed.Hold("Interact", 0.1f);
		Action once = null;
		Host.FrameStart += once = () => { Host.FrameStart -= once; ui(); };
		Host.RunSeconds(0.1f);
	}

	/// <summary>Runs one command line and returns what the screen shows after it.</summary>
	public static string Command(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return Host.ScreenText();
		string arg = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : "";
		switch (w[0]) {
			case "press": InputFeed.Press(w[1]); Host.RunSeconds(0.1f); break;
			case "hold": InputFeed.Hold(w[1], F(w[2])); Host.RunSeconds(F(w[2])); break;
			case "axis": InputFeed.SetAxis(w[1], F(w[2]), F(w[3])); Host.RunSeconds(F(w[3])); break;
			case "submit": WithInteract(UIInput.Submit); break;
			case "up": Move(0, 1); break;
			case "down": Move(0, -1); break;
			case "left": Move(-1, 0); break;
			case "right": Move(1, 0); break;
			case "click": if (UIInput.Clickable(arg)) WithInteract(() => UIInput.Click(arg)); else UIInput.Click(arg); break;
			case "hover": UIInput.Hover(arg); Host.Frame(); break;
			case "wait": Host.RunSeconds(F(w[1])); break;
			case "screen": break;
			case "quit": Host.QuitRequested = true; break;
			default: return "unknown command: " + w[0] + "\n";
		}
		return Host.ScreenText();
	}

	/// <summary>Reads commands from input until its end, "quit" or Application.Quit, printing the screen after each.</summary>
	public static void Run(string scene, TextReader input, TextWriter output) {
		Begin(scene);
		output.Write(Host.ScreenText());
		string line;
		while (!Host.QuitRequested && (line = input.ReadLine()) != null) {
			output.WriteLine("> " + line);
			output.Write(Command(line));
		}
	}
}
