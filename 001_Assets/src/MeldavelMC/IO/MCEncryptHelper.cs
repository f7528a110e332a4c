using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MeldavelMC.Unity.IO
{
	/// <summary>
	/// Triple DES (CBC) with a pass phrase: its SHA-256 gives the 24-byte key and the IV. Files and byte arrays.
	/// </summary>
	public static class MCEncryptHelper
	{
		public static void WriteToFile(byte[] data, string key, string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Encrypt(data, Encoding.UTF8.GetBytes(key)));
		}

		/// <summary>The file's data, or null when it is missing or does not decrypt with this key.</summary>
		public static byte[] ReadFromFile(string key, string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				return Decrypt(File.ReadAllBytes(path), Encoding.UTF8.GetBytes(key));
			}
			catch (CryptographicException)
			{
				return null;
			}
		}

		public static byte[] Encrypt(byte[] data, byte[] key)
		{
			using (TripleDES des = Create(key))
			{
				return des.EncryptCbc(data, des.IV);
			}
		}

		/// <summary>Throws CryptographicException when the data was not encrypted with this key.</summary>
		public static byte[] Decrypt(byte[] data, byte[] key)
		{
			using (TripleDES des = Create(key))
			{
				return des.DecryptCbc(data, des.IV);
			}
		}

		private static TripleDES Create(byte[] key)
		{
			byte[] hash = SHA256.HashData(key);
			TripleDES des = TripleDES.Create();
			des.Key = hash[..24];
			des.IV = hash[24..];
			return des;
		}
	}
}
