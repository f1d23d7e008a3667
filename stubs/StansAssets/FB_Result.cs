// Stand-in for Stan's Assets Facebook (FB_Result): the outcome of a Facebook request; Error is the
// error text, null on success.
public class FB_Result
{
	private readonly string error;

	internal FB_Result(string error)
	{
		this.error = error;
	}

	public string Error
	{
		get { return error; }
	}

	public bool IsSucceeded
	{
		get { return error == null; }
	}
}
