// Stand-in for Stan's Assets Facebook (FB_LoginResult): the outcome of a Facebook login.
public class FB_LoginResult : FB_Result
{
	internal FB_LoginResult(string error) : base(error)
	{
	}
}
