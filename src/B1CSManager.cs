using System;
using UnityEngine;

/// <summary>
/// Customer support: opens a mail to the support address in the device's mail app (a mailto:
/// link through Application.OpenURL), with the game version and platform in the body.
/// </summary>
public class B1CSManager : MonoSingleton<B1CSManager>
{
	public const string SupportMailAddress = "support@example.com";

	public void EmailUsForBugReport()
	{
		OpenMail("Bug Report");
	}

	public void EmailUsForPurchaseError()
	{
		OpenMail("Purchase Error");
	}

	void OpenMail(string subject)
	{
		string body = B1StringHelper.StrBuilder2
			.Append(MonoSingleton<B1GameClient>.Instance.GetVersionFullString()).Append("\n")
			.Append("Platform : ").Append(Application.platform).Append("\n\n")
			.ToString();

		Application.OpenURL("mailto:" + SupportMailAddress + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
