// Stand-in for I2 Localization (I2.Loc.ScriptLocalization): a term's text in the current language,
// from the language file (see LocalizationManager); the term itself where the file has no text.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.Translate(term);
		}
	}
}
