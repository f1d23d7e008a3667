// Stand-in for 2D Toolkit (tk2dCameraResolutionOverride): how the camera scales to a screen size.
// A camera starts with one override whose mode is None until the code picks one.
[System.Serializable]
public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode
	{
		None,
		FitWidth,
		FitHeight
	}

	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}
