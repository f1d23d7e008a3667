// Stand-in for the dfGUI UI library: dfComponentMemberInfo, a component and the name of one of its
// members (used by dfEventBinding).
using System;
using UnityEngine;

[Serializable]
public class dfComponentMemberInfo
{
	public Component Component;
	public string MemberName;
}
