/*
 * On Awake, picks the tk2d camera's auto-scale mode by comparing the screen aspect with a 640:1060
 * portrait reference, and stores the screen pixel size in shared static values. On screens no
 * wider than that reference, it can also move the camera up or down. This only happens when
 * exactly one resolution override is set. The camera matrix is updated in every case.
 */
using UnityEngine;

public class B1tk2DCameraOverride : MonoBehaviour
{
	private void Awake()
	{
		tk2dCamera safeComponent = B1ObjectHelper.GetSafeComponent<tk2dCamera>(this);
		if (safeComponent.resolutionOverride != null && safeComponent.resolutionOverride.Length == 1)
		{
			Camera screenCamera = safeComponent.ScreenCamera;
			float pixelWidth = (float)screenCamera.pixelWidth;
			float pixelHeight = (float)screenCamera.pixelHeight;
			float x = 640f;
			float y = 1060f;
			B1GlobalStaticValue.camPixelWidth = pixelWidth;
			B1GlobalStaticValue.camPixelHeight = pixelHeight;
			// Example: 1080x1920 gives 0.5625, below 640/1060 ≈ 0.604, so it takes the fit-width
			// branch.
			if (pixelWidth / pixelHeight > x / y)
			{
				safeComponent.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
			}
			else
			{
				if (this.FixedUpper || this.FixedLower)
				{
					float scale = safeComponent.TargetResolution.x / (float)safeComponent.SettingsRoot.nativeResolutionWidth;
					// Half the gap between the scaled native size and the target resolution,
					// rounded to whole pixels.
					B1GlobalStaticValue.TempVector2.x = Mathf.Round(((float)safeComponent.SettingsRoot.nativeResolutionWidth * scale - safeComponent.TargetResolution.x) * 0.5f);
					B1GlobalStaticValue.TempVector2.y = Mathf.Round(((float)safeComponent.SettingsRoot.nativeResolutionHeight * scale - safeComponent.TargetResolution.y) * 0.5f);
					Vector2 tempVector = B1GlobalStaticValue.TempVector2;
					// Converts the vertical pixel gap to world units, then divides by the same
					// scale.
					float offsetInMeters = tempVector.y / (float)safeComponent.CameraSettings.orthographicPixelsPerMeter;
					float offsetY = offsetInMeters / scale;
					// FixedUpper is checked first, so it wins when both flags are set.
					if (this.FixedUpper)
					{
						B1GlobalStaticValue.TempVector3 = safeComponent.transform.position;
						B1GlobalStaticValue.TempVector3.y = B1GlobalStaticValue.TempVector3.y + offsetY;
						safeComponent.transform.position = B1GlobalStaticValue.TempVector3;
					}
					else if (this.FixedLower)
					{
						B1GlobalStaticValue.TempVector3 = safeComponent.transform.position;
						B1GlobalStaticValue.TempVector3.y = B1GlobalStaticValue.TempVector3.y - offsetY;
						safeComponent.transform.position = B1GlobalStaticValue.TempVector3;
					}
				}
				safeComponent.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
			}
		}
		safeComponent.UpdateCameraMatrix();
	}

	[SerializeField]
	private bool FixedLower;

	[SerializeField]
	private bool FixedUpper = true;
}
