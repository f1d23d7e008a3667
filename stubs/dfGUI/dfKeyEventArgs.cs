// Stand-in for the dfGUI UI library: dfKeyEventArgs, the arguments of the key events.
using UnityEngine;

public class dfKeyEventArgs : dfControlEventArgs
{
	public dfKeyEventArgs(dfControl source, KeyCode key) : base(source)
	{
		KeyCode = key;
	}

	public KeyCode KeyCode { get; set; }
}
