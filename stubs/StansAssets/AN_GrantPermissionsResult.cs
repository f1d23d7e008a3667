// Stand-in for Stan's Assets Android Native (AN_GrantPermissionsResult): the state of each
// permission that was asked for.
using System.Collections.Generic;

public class AN_GrantPermissionsResult
{
	private readonly Dictionary<AN_Permission, AN_PermissionState> states = new Dictionary<AN_Permission, AN_PermissionState>();

	internal AN_GrantPermissionsResult(AN_Permission[] permissions, AN_PermissionState state)
	{
		foreach (AN_Permission permission in permissions)
		{
			states[permission] = state;
		}
	}

	public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState
	{
		get { return states; }
	}
}
