// Stand-in for Stan's Assets (SA.Common.Models.Error): an error code and message of a plug-in
// request.
namespace SA.Common.Models
{
	public class Error
	{
		private readonly int code;
		private readonly string message = string.Empty;

		public Error()
		{
		}

		public Error(int code, string message)
		{
			this.code = code;
			this.message = message;
		}

		public int Code
		{
			get { return code; }
		}

		public string Message
		{
			get { return message; }
		}
	}
}
