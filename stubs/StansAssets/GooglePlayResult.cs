// Stand-in for Stan's Assets Google Play (GooglePlayResult): the outcome of a Google Play Games
// request. The code reads both spellings (isSuccess/IsSucceeded, message/Message).
public class GooglePlayResult
{
	private readonly GP_GamesStatusCodes code;
	private readonly string text;

	internal GooglePlayResult(GP_GamesStatusCodes code, string message)
	{
		this.code = code;
		text = message;
	}

	public GP_GamesStatusCodes response
	{
		get { return code; }
	}

	public bool isSuccess
	{
		get { return code == GP_GamesStatusCodes.STATUS_OK; }
	}

	public bool IsSucceeded
	{
		get { return isSuccess; }
	}

	public string message
	{
		get { return text; }
	}

	public string Message
	{
		get { return text; }
	}
}
