// Stand-in for Stan's Assets Android Native (PermissionsManager): every permission is granted; a
// request reports at once (ActionPermissionsRequestCompleted) that all asked permissions are
// granted.
using System;
using SA.Common.Pattern;

public class PermissionsManager : Singleton<PermissionsManager>
{
	public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

	public static bool IsPermissionGranted(AN_Permission permission)
	{
		return true;
	}

	public static bool ShouldShowRequestPermission(AN_Permission permission)
	{
		return false;
	}

	public void RequestPermissions(params AN_Permission[] permissions)
	{
		AN_GrantPermissionsResult result = new AN_GrantPermissionsResult(permissions, AN_PermissionState.PERMISSION_GRANTED);
		if (ActionPermissionsRequestCompleted != null)
		{
			ActionPermissionsRequestCompleted(result);
		}
	}
}
