// Stand-in for the dfGUI UI library: dfSlider keeps its value.
using UnityEngine;

public class dfSlider : dfControl
{
	[SerializeField] protected float rawValue;

	public float Value { get { return rawValue; } set { rawValue = value; } }
}
