// Stand-in for the dfGUI UI library: dfTweenComponent<T>, a tween of a value of type T.
public class dfTweenComponent<T> : dfTweenComponentBase
{
}
