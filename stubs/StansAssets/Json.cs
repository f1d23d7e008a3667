// Stand-in for Stan's Assets (SA.Common.Data.Json): JSON text of an object (dictionaries, lists,
// strings, numbers), written with System.Text.Json; characters are written as they are, not
// escaped to \uXXXX.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SA.Common.Data
{
	public static class Json
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj, options);
		}
	}
}
