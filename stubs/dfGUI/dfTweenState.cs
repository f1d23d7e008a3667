// Stand-in for the dfGUI UI library: dfTweenState.
public enum dfTweenState
{
	Stopped,
	Started,
	Playing
}
