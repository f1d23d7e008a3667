// Stand-in for the dfGUI UI library's renderer: a text dump of what is on screen, one line per
// visible label, button and textbox (text), button without text, plain control, sprite (sprite
// name), progress bar and slider (value), each prefixed by its object path. Inactive objects,
// hidden controls and all below them are left out.
using System.Globalization;
using System.Text;
using UnityEngine;

public static class dfGUIDump
{
	public static string Render()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in EngineHost.RootObjects)
		{
			if (root != null)
				Walk(root.transform, root.name, sb);
		}
		return sb.ToString();
	}

	private static void Walk(Transform t, string path, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
			return;
		dfControl control = t.GetComponent<dfControl>();
		if (control != null)
		{
			if (!control.GetIsVisibleRaw())
				return;
			string line = Describe(control);
			if (line != null)
				sb.Append(path).Append(": ").Append(line).Append('\n');
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			Walk(child, path + "/" + child.name, sb);
		}
	}

	private static string Describe(dfControl c)
	{
		if (c is dfLabel)
			return Text("label", ((dfLabel)c).Text);
		if (c is dfButton)
			return Text("button", ((dfButton)c).Text) ?? "button";
		if (c is dfTextbox)
			return Text("textbox", ((dfTextbox)c).Text);
		if (c is dfSprite)
			return string.IsNullOrEmpty(((dfSprite)c).SpriteName) ? null : "sprite " + ((dfSprite)c).SpriteName;
		if (c.GetType() == typeof(dfControl))
			return "control";
		if (c is dfProgressBar)
			return "progress " + ((dfProgressBar)c).Value.ToString("0.###", CultureInfo.InvariantCulture);
		if (c is dfSlider)
			return "slider " + ((dfSlider)c).Value.ToString("0.###", CultureInfo.InvariantCulture);
		return null;
	}

	private static string Text(string kind, string text)
	{
		if (string.IsNullOrEmpty(text))
			return null;
		return kind + " \"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
	}
}
