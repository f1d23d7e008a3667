// One input line: `Type.Method [@Path] [KEY]` taps a control bound to that handler (a public method
// named as the code names its control handlers, whose parameters are what a UI event hands over),
// `type @Path TEXT`, `key NAME`, `touch X Y`, `drag X Y`, `release`, `pause`, `resume`,
// `wait SECONDS`, `screen`.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostInput
{
	/// <summary>Carries out one line; false when the line ran no frames' worth of input (wait, screen, pause, resume, errors).</summary>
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
				return false;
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
	/// Taps `Type.Method` as a player taps a control bound to that handler (a public method named as
	/// the code names its control handlers): the control at `@Path` (the handler is on that object
	/// or its nearest parent; only a component with no control of its own, a scene's receiver, may
	/// stand for a control elsewhere; where the component has the handler's own control, the path
	/// is at it), or else the handler's own control, or else the component's own control. That
	/// control must be visible, enabled and not covered by a block screen; cheats must be on for a
	/// cheat handler.
	/// </summary>
	public static object Tap(params string[] words)
	{
		int dot = words[0].LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("unknown input: " + words[0]);
		string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
			?? throw new ArgumentException("no type " + typeName);
		string prefix = HandlerPrefixes.FirstOrDefault(p => methodName.StartsWith(p));
		if (prefix == null) throw new ArgumentException("not a control's handler: " + words[0]);
		var args = words.Skip(1).ToList();
		Component target = null;
		dfControl control = null;
		GameObject go = null;
		bool atPath = args.Count > 0 && args[0].StartsWith("@");
		if (atPath)
		{
			go = Tapped(args[0]);
			control = go.GetComponent<dfControl>();
			for (Transform t = go.transform; t != null && target == null; t = t.parent) target = t.GetComponent(type);
			args.RemoveAt(0);
		}
		if (target == null)
		{
			// A control the code moved away from its view (a tutorial's highlighted control) stays
			// bound to the view that holds it in a field.
			var live = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToList();
			Func<Component, bool> holds = c => control != null && ControlFields(type).Any(f => f.GetValue(c) == (object)control);
			target = live.FirstOrDefault(holds) ?? live.FirstOrDefault() ?? throw new ArgumentException("no live " + typeName);
			if (atPath && !holds(target) && target.GetComponent<dfControl>() != null)
				throw new ArgumentException(typeName + " is not bound at " + words[1]);
		}
		// The code shows its cheat buttons only while cheats are enabled.
		if (methodName.StartsWith("OnClickCheat") && !MonoSingleton<B1GameClient>.Instance.IsCheatEnabled()) throw new ArgumentException("cheats are off: " + words[0]);
		dfControl own = HandlerControl(target, methodName, methodName.Substring(prefix.Length));
		if (atPath && own != null && !Bound(target, methodName).Append(own).Any(c => Ancestors(go.transform).Contains(c.transform)))
			throw new ArgumentException(words[0] + " is bound to " + own.name + ", not at " + words[1]);
		if (!atPath)
		{
			control = own ?? target.GetComponent<dfControl>();
			if (control != null && !Usable(control.gameObject)) throw new ArgumentException("hidden, disabled or covered: " + words[0]);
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
		// The tapped control's Click reaches the bindings of the control too (those the tutorials
		// make at run time); a handler bound so is called by them alone.
		object result = atPath && control != null && Bound(target, methodName).Contains(control) ? null : method.Invoke(target, values);
		if (atPath && control != null) control.DoClick();
		return result;
	}

	/// <summary>
	/// The control the view holds for its handler: the button field (a dfButton, or a control named
	/// ...Btn or ...Button, check marks aside) whose name without that ending is the longest part of
	/// the handler's name, in any case; else a control of the view whose Click is bound to it.
	/// </summary>
	static dfControl HandlerControl(Component view, string handler, string action)
	{
		return ControlFields(view.GetType())
			.Select(f => (f, key: System.Text.RegularExpressions.Regex.Replace(f.Name, "_?(Btn|Button)$", "")))
			.Where(x => (x.key != x.f.Name || typeof(dfButton).IsAssignableFrom(x.f.FieldType)) && x.key.Length > 0 && action.IndexOf(x.key, StringComparison.OrdinalIgnoreCase) >= 0)
			.OrderByDescending(x => x.key.Length).Select(x => x.f.GetValue(view) as dfControl).FirstOrDefault(c => c != null)
			?? Bound(view, handler).FirstOrDefault(c => Ancestors(c.transform).Contains(view.transform));
	}

	/// <summary>The controls whose Click a live binding passes to the view's handler.</summary>
	static System.Collections.Generic.IEnumerable<dfControl> Bound(Component view, string handler)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(dfEventBinding)).Cast<dfEventBinding>()
			.Where(b => b.enabled && b.DataTarget?.Component == view && b.DataTarget.MemberName == handler && b.DataSource?.MemberName == "Click")
			.Select(b => b.DataSource.Component as dfControl).Where(c => c != null);
	}

	/// <summary>The control fields of a view type and its bases (those it is wired with, not its run-time state).</summary>
	static System.Collections.Generic.IEnumerable<FieldInfo> ControlFields(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (typeof(dfControl).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized) yield return f;
	}

	/// <summary>How the code names its control handlers.</summary>
	static readonly string[] HandlerPrefixes = { "OnClick", "Onclick", "OnTouch", "OnMouse", "KeyPress" };

	/// <summary>The live object at `@Path`; refused when it or a parent is hidden or disabled, or a block screen covers it.</summary>
	static GameObject Tapped(string path)
	{
		GameObject go = GameObject.Find(path.TrimStart('@')) ?? throw new ArgumentException("no object " + path);
		if (!Usable(go)) throw new ArgumentException("hidden, disabled or covered: " + path);
		return go;
	}

	/// <summary>Visible and enabled, itself and every parent, and under no block screen the code has put up.</summary>
	static bool Usable(GameObject go)
	{
		// The lobby tutorial's touch screen, while it shows a prompt, waits for a tap anywhere.
		return Visible(go, true) && !UnityEngine.Object.FindObjectsOfType(typeof(dfControl)).Cast<dfControl>().Where(block => HostScenes.BlockScreens.Contains(block.name))
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(B1UILobbySceneTutorialIdentity)).Cast<B1UILobbySceneTutorialIdentity>().Select(view => view.TouchScreen))
			.Any(block => Visible(block.gameObject) && Covers(block.transform, go.transform));
	}

	/// <summary>Active and visible (and enabled, where asked), itself and every parent.</summary>
	static bool Visible(GameObject go, bool enabled = false)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			dfControl c = t.GetComponent<dfControl>();
			if (c != null && (!c.GetIsVisibleRaw() || enabled && !c.IsEnabled)) return false;
		}
		return go.activeInHierarchy;
	}

	/// <summary>
	/// Whether the block screen lies over the object: the object is not under it, and is in a UI
	/// root below the block's, or in the same root behind it (drawn before it among their
	/// parent's children, by ZOrder).
	/// </summary>
	static bool Covers(Transform block, Transform t)
	{
		var blockLine = Ancestors(block);
		var line = Ancestors(t);
		if (line.Contains(block)) return false;
		if (blockLine.Contains(t)) return true;
		if (blockLine[0] != line[0])
		{
			int blockRoot = Array.IndexOf(HostScenes.LobbyRoots, blockLine[0].name), root = Array.IndexOf(HostScenes.LobbyRoots, line[0].name);
			return blockRoot >= 0 && root > blockRoot;
		}
		int i = 0;
		while (blockLine[i + 1] == line[i + 1]) i++;
		Transform a = line[i + 1], b = blockLine[i + 1];
		int za = a.GetComponent<dfControl>()?.ZOrder ?? 0, zb = b.GetComponent<dfControl>()?.ZOrder ?? 0;
		if (za != zb) return za < zb;
		// The same ZOrder: the earlier child is drawn first.
		for (int k = 0; ; k++)
			if (a.parent.GetChild(k) == a || a.parent.GetChild(k) == b) return a.parent.GetChild(k) == a;
	}

	/// <summary>The object and its parents, the root first.</summary>
	static System.Collections.Generic.List<Transform> Ancestors(Transform t)
	{
		var line = new System.Collections.Generic.List<Transform>();
		for (; t != null; t = t.parent) line.Insert(0, t);
		return line;
	}

	static bool IsControlArg(Type t) => typeof(dfControl).IsAssignableFrom(t) || t == typeof(dfMouseEventArgs) || t == typeof(dfKeyEventArgs) || t == typeof(dfControlEventArgs);
}
