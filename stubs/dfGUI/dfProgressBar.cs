// Stand-in for the dfGUI UI library: dfProgressBar keeps its value, held to its range (0 to 1, the
// code sets no other).
using UnityEngine;

public class dfProgressBar : dfControl
{
	[SerializeField] protected float rawValue;

	public float Value { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}
