using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256-CBC (PKCS7) over a Base64 text, as the coupon API's answers are encoded. The key is the
/// key string's UTF-8 bytes padded with zeros (or cut) to 32 bytes; the IV is the key's first 16 bytes.
/// </summary>
public static class B1AES
{
	public static string AESDecrypt256(string text, string key)
	{
		try
		{
			byte[] keyBytes = new byte[32];
			byte[] given = Encoding.UTF8.GetBytes(key ?? string.Empty);
			Array.Copy(given, keyBytes, Math.Min(given.Length, keyBytes.Length));
			byte[] iv = new byte[16];
			Array.Copy(keyBytes, iv, iv.Length);

			using (Aes aes = Aes.Create())
			{
				aes.Key = keyBytes;
				byte[] cipher = Convert.FromBase64String(text);
				byte[] plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(plain);
			}
		}
		catch (Exception)
		{
			// Callers split the result by '|' and treat anything but six fields as FAIL.
			return string.Empty;
		}
	}
}
