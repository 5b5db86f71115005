using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 checksums as 32 lower-case hex digits.
/// </summary>
public static class AHMD5Tools
{
	/// <summary>
	/// MD5 of the text's UTF-8 bytes.
	/// </summary>
	public static string GetMD5(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
	}

	/// <summary>
	/// MD5 of the rest of the stream.
	/// </summary>
	public static string GetMD5(Stream stream)
	{
		using (MD5 md5 = MD5.Create())
		{
			return ToHex(md5.ComputeHash(stream));
		}
	}

	private static string ToHex(byte[] hash)
	{
		StringBuilder hex = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; ++i)
			hex.Append(hash[i].ToString("x2"));
		return hex.ToString();
	}
}
