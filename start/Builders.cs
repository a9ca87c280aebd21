using System;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a static void method of the start program as the builder of the named scene.</summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class SceneBuilder : Attribute {
	public readonly string Name;
	public SceneBuilder(string name) { Name = name; }
}

public static class Builders {
	/// <summary>Registers every [SceneBuilder] method of the loaded assemblies (this program, and a test's own scenes) with the engine host.</summary>
	public static void RegisterAll() {
		foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		if (asm == typeof(Builders).Assembly || Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == typeof(Builders).Assembly.GetName().Name))
		foreach (Type t in asm.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				foreach (SceneBuilder a in m.GetCustomAttributes<SceneBuilder>()) {
					MethodInfo method = m;
					Host.RegisterScene(a.Name, () => method.Invoke(null, null));
				}
	}
}
