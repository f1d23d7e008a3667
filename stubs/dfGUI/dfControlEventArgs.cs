// Stand-in for the dfGUI UI library: dfControlEventArgs, the base of the event arguments.
public class dfControlEventArgs
{
	public dfControlEventArgs(dfControl source)
	{
		Source = source;
	}

	public dfControl Source { get; set; }
}
