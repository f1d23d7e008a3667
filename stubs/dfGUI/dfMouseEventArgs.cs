// Stand-in for the dfGUI UI library: dfMouseEventArgs, the arguments of Click and the mouse events.
public class dfMouseEventArgs : dfControlEventArgs
{
}
