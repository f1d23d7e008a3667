// Stand-in for 2D Toolkit (tk2dCameraSettings): the camera's projection settings.
[System.Serializable]
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 100f;
}
