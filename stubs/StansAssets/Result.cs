// Stand-in for Stan's Assets (SA.Common.Models.Result): the outcome of a plug-in request; it
// succeeded unless it carries an Error.
namespace SA.Common.Models
{
	public class Result
	{
		private readonly Error error;

		public Result()
		{
		}

		public Result(Error error)
		{
			this.error = error;
		}

		public Error Error
		{
			get { return error; }
		}

		public bool HasError
		{
			get { return error != null; }
		}

		public bool IsSucceeded
		{
			get { return error == null; }
		}
	}
}
