using System;

public static class Program {
	/// <summary>dotnet run --project start [-- SCENE] [--kg1] [--demo]</summary>
	public static void Main(string[] args) {
		string scene = "SplashScreen";
		foreach (string a in args) {
			if (a == "--kg1") StartApp.Kg1 = true;
			else if (a == "--demo") StartApp.Demo = true;
			else scene = a;
		}
		StartApp.Run(scene, Console.In, Console.Out);
	}
}
