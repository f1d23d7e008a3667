// Stand-in for the game's coupon API (POST v3/coupon/check): listens on 127.0.0.1 only, answers
// {"value": ...}, the AES text of RESULT|accountId|couponType|couponCode|itemCode|timestamp that
// B1NanooCouponCheckResponseBody reads: SUCCESS (itemCode = the code) the first time a player uses a
// code, EXIST after that. It knows no coupon list: the game decides whether a code is valid.
// Usage: CouponServer [port]   (default 5080; the game finds it through B1_API_HOST=http://127.0.0.1:port)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public static class Program
{
	// The key string the game passes to B1AES.AESDecrypt256.
	private const string Key = "";

	private static readonly HashSet<string> _used = new HashSet<string>();

	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; listener.Close(); };
		Console.WriteLine("coupon server on http://127.0.0.1:" + port + "/");

		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				break;
			}
			Answer(context);
		}
		return 0;
	}

	private static void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		int status = 404;
		string answer = "{\"error\": \"not found\"}";
		string note = string.Empty;

		if (request.HttpMethod == "POST" && request.Url.AbsolutePath.TrimEnd('/') == "/v3/coupon/check")
		{
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			string code = null;
			string player = null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(body))
				{
					code = Field(doc.RootElement, "toCoupon");
					player = Field(doc.RootElement, "uniqueId") ?? Field(doc.RootElement, "unique_id");
				}
			}
			catch (JsonException)
			{
			}

			if (string.IsNullOrEmpty(code))
			{
				status = 400;
				answer = "{\"error\": \"no coupon code\"}";
			}
			else
			{
				player = player ?? string.Empty;
				string result = _used.Add(player + "\n" + code) ? "SUCCESS" : "EXIST";
				string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
				string plain = string.Join("|", result, player, "ONCE", code, code, timestamp);
				status = 200;
				answer = "{\"value\": \"" + Encrypt(plain, Key) + "\"}";
				note = " " + result + " player=" + player + " code=" + code;
			}
		}

		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
		Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + status + note);
	}

	private static string Field(JsonElement root, string name)
	{
		if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty(name, out JsonElement value) && value.ValueKind != JsonValueKind.Null)
		{
			return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
		}
		return null;
	}

	// Same as B1AES (src/B1AES.cs): AES-256-CBC, PKCS7, Base64; key = the key string's UTF-8 bytes
	// padded with zeros (or cut) to 32 bytes, IV = the key's first 16 bytes.
	private static string Encrypt(string text, string key)
	{
		byte[] keyBytes = new byte[32];
		byte[] given = Encoding.UTF8.GetBytes(key);
		Array.Copy(given, keyBytes, Math.Min(given.Length, keyBytes.Length));
		byte[] iv = new byte[16];
		Array.Copy(keyBytes, iv, iv.Length);
		using (Aes aes = Aes.Create())
		{
			aes.Key = keyBytes;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7));
		}
	}
}
