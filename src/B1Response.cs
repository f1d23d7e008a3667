using LitJson;

public class B1Response
{
	public B1GameResultCode ResultCode { get; set; }

	public string ResultMessage { get; set; }

	public B1IResponseBody ResultData { get; set; }

	public static B1Response Load(B1Response.dataLoader loader, B1GameResultCode resultCode, string resultMessage, string json)
	{
		JsonData jdatRes = JsonMapper.ToObject(json);
		B1IResponseBody resultData = null;
		// The body is parsed even for error codes, but the loader runs only on Success; otherwise
		// ResultData stays null.
		if (resultCode == B1GameResultCode.Success)
		{
			resultData = loader(jdatRes);
		}
		return new B1Response
		{
			ResultCode = resultCode,
			ResultMessage = resultMessage,
			ResultData = resultData
		};
	}

	public delegate B1IResponseBody dataLoader(JsonData response);
}
