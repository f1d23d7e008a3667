// Stand-in for the dfGUI UI library: dfControlEventArgs, the base of the event arguments.
public class dfControlEventArgs
{
}
