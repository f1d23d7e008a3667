// Stand-in for Stan's Assets Android Native (AN_PermissionState): the answer to a permission
// request. The stand-in grants every permission.
public enum AN_PermissionState
{
	PERMISSION_GRANTED
}
