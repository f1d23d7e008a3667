/*
 * Configures the required camera once in Start for drawing the user interface; Awake and OnEnable
 * do nothing.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Daikon Forge/User Interface/GUI Camera")]
[ExecuteInEditMode]
public class dfGUICamera : MonoBehaviour
{

	public void Awake()
	{
	}

	public void OnEnable()
	{
	}

	public void Start()
	{

		GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
		GetComponent<Camera>().useOcclusionCulling = false;
		// Removing every rendered layer from eventMask stops this camera sending mouse events to
		// the objects it draws.
		GetComponent<Camera>().eventMask &= ~GetComponent<Camera>().cullingMask;

	}

}
