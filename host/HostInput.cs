// One input line: `Type.Method [args]` taps the control bound to that handler (the method of the
// first live component of that type, or of the object at `@Path`; a control at `@Path` without one
// is passed to the first live one's method), `key NAME`, `touch X Y`,
// `drag X Y`, `release`, `wait SECONDS`, `screen`.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostInput
{
	/// <summary>Carries out one line; false when the line ran no frames' worth of input (wait, screen, errors).</summary>
	public static bool Run(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "screen":
				Console.Write(dfGUIDump.Render());
				return false;
			case "wait":
				EngineHost.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
				return false;
			case "key":
				EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				return true;
			case "touch":
				EngineHost.Touch(Number(words[1]), Number(words[2]));
				return true;
			case "drag":
				EngineHost.Drag(Number(words[1]), Number(words[2]));
				return true;
			case "release":
				EngineHost.Release();
				return true;
		}
		try
		{
			Tap(words);
			return true;
		}
		catch (Exception e)
		{
			Console.WriteLine("! " + (e.InnerException ?? e).Message);
			return false;
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Calls Type.Method on the first live component of that type with the given arguments.</summary>
	public static object Tap(params string[] words)
	{
		int dot = words[0].LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("unknown input: " + words[0]);
		string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
			?? throw new ArgumentException("no type " + typeName);
		var args = words.Skip(1).ToList();
		Component target = null;
		dfControl control = null, tapped = null;
		if (args.Count > 0 && args[0].StartsWith("@"))
		{
			// The control at the path is tapped; its handler is on that object, or else (a binding
			// to another object) on the first live component of the type.
			GameObject go = GameObject.Find(args[0].Substring(1)) ?? throw new ArgumentException("no object " + args[0]);
			control = tapped = go.GetComponent<dfControl>();
			target = go.GetComponent(type);
			args.RemoveAt(0);
		}
		if (target == null)
		{
			target = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() as Component
				?? throw new ArgumentException("no live " + typeName);
		}
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(m => m.Name == methodName)
			.OrderBy(m => Math.Abs(m.GetParameters().Count(p => !IsControlArg(p.ParameterType)) - args.Count))
			.FirstOrDefault() ?? throw new ArgumentException("no method " + words[0]);
		if (control == null) control = target.GetComponent<dfControl>();
		int next = 0;
		object[] values = method.GetParameters().Select(p =>
		{
			Type t = p.ParameterType;
			if (typeof(dfControl).IsAssignableFrom(t)) return control;
			if (t == typeof(dfMouseEventArgs)) return new dfMouseEventArgs();
			if (t == typeof(dfKeyEventArgs)) return new dfKeyEventArgs(next < args.Count ? (KeyCode)Enum.Parse(typeof(KeyCode), args[next++], true) : KeyCode.None);
			if (t == typeof(dfControlEventArgs)) return new dfControlEventArgs();
			string s = next < args.Count ? args[next++] : null;
			if (s == null) return p.HasDefaultValue ? p.DefaultValue : (t.IsValueType ? Activator.CreateInstance(t) : null);
			if (t.IsEnum) return Enum.Parse(t, s, true);
			return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}).ToArray();
		object result = method.Invoke(target, values);
		// The tapped control's Click reaches the bindings the code made at run time too.
		if (tapped != null) tapped.DoClick();
		return result;
	}

	static bool IsControlArg(Type t) => typeof(dfControl).IsAssignableFrom(t) || t == typeof(dfMouseEventArgs) || t == typeof(dfKeyEventArgs) || t == typeof(dfControlEventArgs);
}
