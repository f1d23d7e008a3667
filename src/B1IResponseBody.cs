/// <summary>
/// The parsed body of a server response (B1Response.ResultData): each B1Nanoo*ResponseBody reads
/// its own fields from the JSON; callers cast to the body they asked for.
/// </summary>
public interface B1IResponseBody
{
}
