using System;
using System.Security.Cryptography;
using System.Text;

namespace MeldavelMC.Unity.IO
{
	/// <summary>
	/// MD5 of a string, as lower-case hex (used for file names).
	/// </summary>
	public static class MD5Hash
	{
		public static string ComputeHash(string source)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
		}
	}
}
