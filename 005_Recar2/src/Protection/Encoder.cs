using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Recar2.Protection
{
	/// <summary>
	/// The licence file's cryptography, as LicenseHelper and Header use it: an RSA key pair
	/// (1024 bits; the public key text is the base64 of modulus and exponent, 176 characters)
	/// signs the data with SHA256, DES with a 64-bit key derived from the public key encrypts it,
	/// and Deflate compresses it.
	/// </summary>
	internal sealed class Encoder : IDisposable
	{
		private const int KeySizeBits = 1024;
		private const int ExponentLength = 3;

		private readonly RSACryptoServiceProvider _rsa;

		public Encoder()
		{
			_rsa = new RSACryptoServiceProvider(KeySizeBits);
		}

		public Encoder(string publicKey)
			: this()
		{
			var keyBytes = Convert.FromBase64String(publicKey);
			var parameters = new RSAParameters
			{
				Modulus = new byte[keyBytes.Length - ExponentLength],
				Exponent = new byte[ExponentLength]
			};
			parameters.SetPublicKey(publicKey);
			_rsa.ImportParameters(parameters);
		}

		public string GetPublicKey() => _rsa.ExportParameters(false).GetPublicKey();

		public static string GetPublicKey(string keysAsXml)
		{
			using (var encoder = new Encoder())
			{
				encoder.SetKeysAsXml(keysAsXml);
				return encoder.GetPublicKey();
			}
		}

		public string GetKeysAsXml() => _rsa.ToXmlString(true);

		public void SetKeysAsXml(string keysAsXml) => _rsa.FromXmlString(keysAsXml);

		public byte[] GetSignature(byte[] data) =>
			_rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

		public bool VerifySignature(byte[] data, byte[] signature) =>
			_rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

		public static Stream Encrypt(Stream output, byte[] key) =>
			new CryptoStream(output, CreateDes().CreateEncryptor(key, key), CryptoStreamMode.Write);

		public static Stream Decrypt(Stream input, byte[] key) =>
			new CryptoStream(input, CreateDes().CreateDecryptor(key, key), CryptoStreamMode.Read);

		/// <summary>
		/// The output stays open when the compressor is closed: the caller reads it back.
		/// </summary>
		public static Stream CreateCompressStream(Stream output) =>
			new DeflateStream(output, CompressionMode.Compress, true);

		public static Stream CreateDecompressStream(Stream input) =>
			new DeflateStream(input, CompressionMode.Decompress);

		public void Dispose() => _rsa.Dispose();

		private static DES CreateDes()
		{
			var des = DES.Create();
			des.Mode = CipherMode.CBC;
			des.Padding = PaddingMode.PKCS7;
			return des;
		}
	}
}
