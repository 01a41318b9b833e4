/*
 * Converts the public part of RSA parameters to and from one Base64 string holding the modulus
 * bytes followed by the exponent bytes, with no length stored between them.
 */
using System;
using System.Security.Cryptography;

namespace Recar2.Protection
{
	//=========================================================================
	internal static class RSAParametersExtensions
	{
		//---------------------------------------------------------------------
		public static string GetPublicKey(this RSAParameters p)
		{
			var publicKey = new byte[p.Modulus.Length + p.Exponent.Length];

			Buffer.BlockCopy(p.Modulus, 0, publicKey, 0, p.Modulus.Length);
			Buffer.BlockCopy(p.Exponent, 0, publicKey, p.Modulus.Length, p.Exponent.Length);

			return Convert.ToBase64String(publicKey);
		}

		//---------------------------------------------------------------------
		public static void SetPublicKey(this RSAParameters p, string publicKey)
		{
			var keyBytes = Convert.FromBase64String(publicKey);

			// The split depends on p.Modulus and p.Exponent already having their final lengths;
			// the decoded bytes are copied into those arrays, which the caller's parameters share.
			Buffer.BlockCopy(keyBytes, 0, p.Modulus, 0, p.Modulus.Length);
			Buffer.BlockCopy(keyBytes, p.Modulus.Length, p.Exponent, 0, p.Exponent.Length);
		}
	}
}
