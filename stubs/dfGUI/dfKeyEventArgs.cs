// Stand-in for the dfGUI UI library: dfKeyEventArgs, the arguments of the key events.
using UnityEngine;

public class dfKeyEventArgs : dfControlEventArgs
{
	public dfKeyEventArgs(KeyCode key)
	{
		KeyCode = key;
	}

	public KeyCode KeyCode { get; set; }
}
