// Stand-in for Stan's Assets Google Play (GooglePlayConnectionResult): the outcome of a sign-in.
public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code = GP_ConnectionResultCode.SUCCESS;

	public bool HasResolution { get; set; }

	public bool IsSuccess
	{
		get { return code == GP_ConnectionResultCode.SUCCESS; }
	}
}
