/*
 * Encrypts UTF-8 text to Base64 and decrypts it back with AES in CBC mode and PKCS7 padding, using
 * a 32-byte key that PBKDF2 (Rfc2898DeriveBytes) derives from a password. Both directions go
 * through PerformCryptoOperation, which derives the key, builds the algorithm, creates the IV and
 * hands the resulting transform to a read or write helper. Key and IV depend only on the password
 * and the CryptoConfig values, so decryption succeeds only with the same password and unchanged
 * settings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Fentetor.BusinessLayer.Functions
{
	/// <summary>
	/// Inside this namespace the name resolves to this class, not to
	/// System.Security.Cryptography.CryptoConfig. Changing any value here changes every derived
	/// key, so text encrypted before the change no longer decrypts.
	/// </summary>
	internal static class CryptoConfig
	{
		internal const int Iterations = 1000;
		internal const int KeyLengthInBytes = 32;

		internal static readonly byte[] Salt = new byte[]
		{
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
		};
	}

	public static class SystemCryptoFunctions
	{
		/// <summary>
		/// Throws FormatException for text that is not valid Base64; a wrong password can surface
		/// as a CryptographicException from the padding check while reading.
		/// </summary>
		public static string DecryptAesFromBase64(string cipherText, string encryptionKey)
		{
			var inputBytes = Convert.FromBase64String(cipherText);

			return PerformCryptoOperation(inputBytes, encryptionKey, algorithm => algorithm.CreateDecryptor, ReadDecrypted);
		}

		public static string EncryptAesToBase64(string clearText, string encryptionKey)
		{
			var inputBytes = Encoding.UTF8.GetBytes(clearText);

			return PerformCryptoOperation(inputBytes, encryptionKey, algorithm => algorithm.CreateEncryptor, WriteEncryptedBase64);
		}

		/// <summary>
		/// StreamReader decodes the plaintext as UTF-8 by default, matching the encoding
		/// EncryptAesToBase64 uses.
		/// </summary>
		private static string ReadDecrypted(ICryptoTransform transform, byte[] input)
		{
			using (var mStream = new MemoryStream(input))
			using (var cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Read))
			using (var reader = new StreamReader(cStream))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// The BinaryWriter must be disposed before ToArray: disposing it closes the CryptoStream,
		/// which writes the final padded block. Write(byte[]) adds no length prefix, and
		/// MemoryStream.ToArray still works after the stream is closed.
		/// </summary>
		private static string WriteEncryptedBase64(ICryptoTransform transform, byte[] input)
		{
			using (var mStream = new MemoryStream())
			using (var cStream = new CryptoStream(mStream, transform, CryptoStreamMode.Write))
			{
				using (var writer = new BinaryWriter(cStream))
				{
					writer.Write(input);
				}
				return Convert.ToBase64String(mStream.ToArray());
			}
		}

		/// <summary>
		/// createTransform is curried: given the algorithm it returns CreateEncryptor or
		/// CreateDecryptor, which is then called with key and IV. The IV is made after the
		/// algorithm because its size comes from BlockSize.
		/// </summary>
		private static string PerformCryptoOperation(byte[] inputBytes, string key, Func<SymmetricAlgorithm, Func<byte[], byte[], ICryptoTransform>> createTransform, Func<ICryptoTransform, byte[], string> useCryptoTransform)
		{
			var derivedKey = DeriveKey(key);

			var algorithm = CreateAesAlgorithm(derivedKey);

			var iv = CreateEmptyIv(algorithm);

			var transform = createTransform(algorithm)(derivedKey, iv);

			return useCryptoTransform(transform, inputBytes);
		}

		private static byte[] DeriveKey(string password)
		{
			using (var derivedBytes = new Rfc2898DeriveBytes(password, CryptoConfig.Salt, CryptoConfig.Iterations))
			{
				return derivedBytes.GetBytes(CryptoConfig.KeyLengthInBytes);
			}
		}

		private static SymmetricAlgorithm CreateAesAlgorithm(byte[] derivedKey)
		{
			var algorithm = SymmetricAlgorithm.Create("AES");
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;
			algorithm.Key = derivedKey;
			return algorithm;
		}

		/// <summary>
		/// Sized BlockSize/8, which for AES's 128-bit block is 16 bytes.
		/// </summary>
		private static byte[] CreateEmptyIv(SymmetricAlgorithm algorithm)
		{
			return new byte[(algorithm.BlockSize/8)];
		}
	}
}
