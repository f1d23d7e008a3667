// Stand-in for the dfGUI UI library: dfProgressBar keeps its value.
using UnityEngine;

public class dfProgressBar : dfControl
{
	[SerializeField] protected float rawValue;

	public float Value { get { return rawValue; } set { rawValue = value; } }
}
