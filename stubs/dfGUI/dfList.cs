// Stand-in for the dfGUI UI library: dfList<T>, the library's list type (Controls).
using System.Collections.Generic;

public class dfList<T> : List<T>
{
}
