// Stand-in for Stan's Assets Google Play (GP_ConnectionResultCode): the outcome of a sign-in.
public enum GP_ConnectionResultCode
{
	SUCCESS
}
