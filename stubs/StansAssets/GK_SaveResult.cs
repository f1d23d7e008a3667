// Stand-in for Stan's Assets iOS Native (GK_SaveResult): the outcome of saving a game to iCloud.
using SA.Common.Models;

public class GK_SaveResult : Result
{
	internal GK_SaveResult()
	{
	}
}
