// Stand-in for I2 Localization (I2.Loc.LocalizationManager): the current language, kept in
// PlayerPrefs (default English), and the terms of the language file I2Languages.csv in the
// engine's resources folder (first line `Term,English,Korean,...`, then one line a term).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string LanguagePrefsKey = "I2 Language";
		private const string DefaultLanguage = "English";

		private static List<string> languages;
		private static Dictionary<string, List<string>> terms;

		public static string CurrentLanguage
		{
			get { return PlayerPrefs.GetString(LanguagePrefsKey, DefaultLanguage); }
			set { PlayerPrefs.SetString(LanguagePrefsKey, value); }
		}

		// The text of a term in the current language; the term itself where the file lacks the
		// term, the language or the text.
		internal static string Translate(string term)
		{
			if (term == null)
			{
				return null;
			}
			if (terms == null)
			{
				Load();
			}
			List<string> row;
			if (terms == null || !terms.TryGetValue(term, out row))
			{
				return term;
			}
			int column = languages.IndexOf(CurrentLanguage);
			if (column < 0 || column >= row.Count || string.IsNullOrEmpty(row[column]))
			{
				return term;
			}
			return row[column];
		}

		private static void Load()
		{
			TextAsset file = Resources.Load("I2Languages") as TextAsset;
			if (file == null)
			{
				return;
			}
			List<List<string>> rows = ParseCsv(file.text);
			if (rows.Count == 0)
			{
				return;
			}
			// Columns after the first name the languages; a term's texts use the same columns.
			List<string> header = rows[0];
			languages = new List<string>();
			for (int i = 1; i < header.Count; ++i)
			{
				languages.Add(header[i].Trim());
			}
			terms = new Dictionary<string, List<string>>();
			for (int r = 1; r < rows.Count; ++r)
			{
				List<string> cells = rows[r];
				if (cells.Count == 0 || string.IsNullOrEmpty(cells[0]) || terms.ContainsKey(cells[0]))
				{
					continue;
				}
				terms.Add(cells[0], cells.GetRange(1, cells.Count - 1));
			}
		}

		// CSV as written by spreadsheets: a cell in double quotes may hold commas, line breaks and
		// doubled quotes ("" for one "). Lines end with \n or \r\n; blank lines are skipped.
		private static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			bool rowHasContent = false;
			int start = (text.Length > 0 && text[0] == '\uFEFF') ? 1 : 0;
			for (int i = start; i < text.Length; ++i)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							cell.Append('"');
							++i;
						}
						else
						{
							quoted = false;
						}
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
					rowHasContent = true;
				}
				else if (c == ',')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
					rowHasContent = true;
				}
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						++i;
					}
					if (rowHasContent || cell.Length > 0)
					{
						row.Add(cell.ToString());
						rows.Add(row);
					}
					row = new List<string>();
					cell.Length = 0;
					rowHasContent = false;
				}
				else
				{
					cell.Append(c);
					rowHasContent = true;
				}
			}
			if (rowHasContent || cell.Length > 0)
			{
				row.Add(cell.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
