// Stand-in for 2D Toolkit (tk2dCamera): the camera settings the code reads and sets. Nothing is
// rendered, so UpdateCameraMatrix changes nothing. The target resolution is the pixel size of the
// camera on the same object (added when missing); this stand-in camera inherits no settings from
// another camera (InheritConfig is null), so it is its own settings root.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	// The layout size the lobby code's own example names (720x1280); a prefab may set others.
	public int nativeResolutionWidth = 720;
	public int nativeResolutionHeight = 1280;

	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[] { new tk2dCameraResolutionOverride() };

	public Vector4 viewportRegion = new Vector4(0, 0, 100, 100);

	[SerializeField]
	private tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings
	{
		get { return cameraSettings; }
	}

	public tk2dCamera InheritConfig
	{
		get { return null; }
	}

	public tk2dCamera SettingsRoot
	{
		get { return this; }
	}

	public Camera ScreenCamera
	{
		get
		{
			Camera camera = GetComponent<Camera>();
			if (camera == null)
			{
				camera = gameObject.AddComponent<Camera>();
			}
			return camera;
		}
	}

	public Vector2 TargetResolution
	{
		get
		{
			Camera camera = ScreenCamera;
			return new Vector2(camera.pixelWidth, camera.pixelHeight);
		}
	}

	public void UpdateCameraMatrix()
	{
	}
}
