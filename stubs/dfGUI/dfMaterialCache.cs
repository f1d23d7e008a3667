// Stand-in for the dfGUI UI library: dfMaterialCache; nothing is cached here.
public static class dfMaterialCache
{
	public static void Clear()
	{
	}
}
