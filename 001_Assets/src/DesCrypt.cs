using MeldavelMC.Unity.IO;

namespace Talrora
{
	/// <summary>
	/// Encryption of the saved request queue (async.dat).
	/// </summary>
	public static class DesCrypt
	{
		public static byte[] Encrypt(byte[] key, byte[] data)
		{
			return MCEncryptHelper.Encrypt(data, key);
		}

		/// <summary>Null when the data does not decrypt with this key.</summary>
		public static byte[] Decrypt(byte[] key, byte[] data)
		{
			try
			{
				return MCEncryptHelper.Decrypt(data, key);
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				return null;
			}
		}
	}
}
