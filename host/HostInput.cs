// One input line: `Type.Method [@Path] [KEY]` taps a control bound to that handler (a public method
// whose parameters are what a UI event hands over), `type @Path TEXT`, `key NAME`, `touch X Y`,
// `drag X Y`, `release`, `pause`, `resume`, `wait SECONDS`, `screen`.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostInput
{
	/// <summary>Carries out one line; false when the line ran no frames' worth of input (wait, screen, pause, errors).</summary>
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
			case "pause":
				EngineHost.ApplicationPause(true);
				return false;
			case "resume":
				EngineHost.ApplicationPause(false);
				return true;
		}
		try
		{
			if (words[0] == "type") TypeText(words.Length > 1 ? words[1] : "", line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(2) ?? "");
			else Tap(words);
			return true;
		}
		catch (Exception e)
		{
			Console.WriteLine("! " + (e.InnerException ?? e).Message);
			return false;
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Types the text into the visible text box at `@Path`.</summary>
	public static void TypeText(string path, string text)
	{
		dfTextbox box = Tapped(path).GetComponent<dfTextbox>() ?? throw new ArgumentException("no text box at " + path);
		box.Text = text;
	}

	/// <summary>
	/// Taps `Type.Method` as a player taps a control bound to it: the visible control at `@Path`
	/// (the handler is on that object or its nearest parent, else on the first live component of
	/// the type), or else the handler component's own control, which must be visible too.
	/// </summary>
	public static object Tap(params string[] words)
	{
		int dot = words[0].LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("unknown input: " + words[0]);
		string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
			?? throw new ArgumentException("no type " + typeName);
		var args = words.Skip(1).ToList();
		Component target = null;
		dfControl control = null;
		bool atPath = args.Count > 0 && args[0].StartsWith("@");
		if (atPath)
		{
			GameObject go = Tapped(args[0]);
			control = go.GetComponent<dfControl>();
			for (Transform t = go.transform; t != null && target == null; t = t.parent) target = t.GetComponent(type);
			args.RemoveAt(0);
		}
		if (target == null)
		{
			target = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() as Component
				?? throw new ArgumentException("no live " + typeName);
		}
		if (!atPath)
		{
			control = target.GetComponent<dfControl>();
			if (control != null && !Visible(control.gameObject)) throw new ArgumentException("hidden: " + words[0]);
		}
		MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.Name == methodName && m.GetParameters().All(p => IsControlArg(p.ParameterType)))
			.OrderByDescending(m => m.GetParameters().Length)
			.FirstOrDefault() ?? throw new ArgumentException("no handler " + words[0]);
		int next = 0;
		object[] values = method.GetParameters().Select(p =>
		{
			Type t = p.ParameterType;
			if (typeof(dfControl).IsAssignableFrom(t)) return control;
			if (t == typeof(dfMouseEventArgs)) return new dfMouseEventArgs();
			if (t == typeof(dfKeyEventArgs)) return new dfKeyEventArgs(next < args.Count ? (KeyCode)Enum.Parse(typeof(KeyCode), args[next++], true) : KeyCode.None);
			return (object)new dfControlEventArgs();
		}).ToArray();
		if (next < args.Count) throw new ArgumentException("a tap takes no argument " + args[next]);
		object result = method.Invoke(target, values);
		// The tapped control's Click reaches the bindings the code made at run time too.
		if (atPath && control != null) control.DoClick();
		return result;
	}

	/// <summary>The live object at `@Path`; refused when it or a parent is hidden.</summary>
	static GameObject Tapped(string path)
	{
		GameObject go = GameObject.Find(path.TrimStart('@')) ?? throw new ArgumentException("no object " + path);
		if (!Visible(go)) throw new ArgumentException("hidden: " + path);
		return go;
	}

	static bool Visible(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			dfControl c = t.GetComponent<dfControl>();
			if (c != null && !c.GetIsVisibleRaw()) return false;
		}
		return go.activeInHierarchy;
	}

	static bool IsControlArg(Type t) => typeof(dfControl).IsAssignableFrom(t) || t == typeof(dfMouseEventArgs) || t == typeof(dfKeyEventArgs) || t == typeof(dfControlEventArgs);
}
