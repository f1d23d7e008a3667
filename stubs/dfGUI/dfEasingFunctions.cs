// Stand-in for the dfGUI UI library: dfEasingFunctions; only the delegate type is used.
public static class dfEasingFunctions
{
	public delegate float EasingFunction(float start, float end, float time);
}
