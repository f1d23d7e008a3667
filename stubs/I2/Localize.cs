// Stand-in for I2 Localization (I2.Loc.Localize): the component that gives a UI control a term of
// the language file; when enabled it sets the text of the dfLabel or dfButton on its object to the
// term's text in the current language (see LocalizationManager).
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term = string.Empty;

		private void OnEnable()
		{
			if (string.IsNullOrEmpty(Term))
			{
				return;
			}
			string text = LocalizationManager.Translate(Term);
			dfLabel label = GetComponent<dfLabel>();
			if (label != null)
			{
				label.Text = text;
				return;
			}
			dfButton button = GetComponent<dfButton>();
			if (button != null)
			{
				button.Text = text;
			}
		}
	}
}
