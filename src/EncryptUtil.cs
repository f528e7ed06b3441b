using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a key derived from the key string and a random IV kept in front of the text, Base64 out.
/// </summary>
public static class EncryptUtil
{
	public static string SaveDataKey()
	{
		return "k7Qe2Rz9Wm4Tb1Xc";
	}

	static Aes Create(string key)
	{
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		return aes;
	}

	public static string EncryptString(string text, string key)
	{
		using (Aes aes = Create(key))
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(result, 0);
			cipher.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	/// <summary>
	/// An empty text, as on the first run, gives an empty string.
	/// </summary>
	public static string DecryptString(string text, string key)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		using (Aes aes = Create(key))
		{
			byte[] data = Convert.FromBase64String(text);
			byte[] iv = new byte[16];
			Array.Copy(data, iv, iv.Length);
			byte[] plain = aes.DecryptCbc(new ArraySegment<byte>(data, 16, data.Length - 16), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
