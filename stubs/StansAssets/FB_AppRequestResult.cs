// Stand-in for Stan's Assets Facebook (FB_AppRequestResult): the outcome of a Facebook app request
// (invite).
public class FB_AppRequestResult : FB_Result
{
	internal FB_AppRequestResult(string error) : base(error)
	{
	}
}
