/*
 * Each call to BuildSecurityHeader draws a fresh random nonce and takes a timestamp, hashes them
 * with the password through ComputeDigest, and wraps the digest, the Base64 nonce and the same
 * timestamp string in the header. The created string that is hashed must be exactly the one sent
 * in the Created element. Nothing is kept between calls.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	/// <summary>
	/// Builds the WS-Security header with a UsernameToken whose password is sent as a digest:
	/// Base64(SHA-1(nonce + created + password)), created being the device's clock (local UTC time
	/// plus the time shift read from the device).
	/// </summary>
	internal static class UsernameTokenAuthHelper
	{
		private const string PasswordDigestType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest";
		private const string Base64BinaryType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

		private static readonly XName Security = XName.Get("Security", XmlNamespaces.wsse);
		private static readonly XName UsernameToken = XName.Get("UsernameToken", XmlNamespaces.wsse);
		private static readonly XName Username = XName.Get("Username", XmlNamespaces.wsse);
		private static readonly XName Password = XName.Get("Password", XmlNamespaces.wsse);
		private static readonly XName Nonce = XName.Get("Nonce", XmlNamespaces.wsse);
		private static readonly XName Created = XName.Get("Created", XmlNamespaces.wsu);
		private static readonly XName MustUnderstand = XName.Get("mustUnderstand", XmlNamespaces.e);

		public static XElement BuildSecurityHeader(string username, string password, TimeSpan timeShift)
		{
			// Sixteen bytes come from a cryptographic generator on every call, so no two headers
			// share a nonce or digest.
			var nonce = new byte[16];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(nonce);
			// With a clock reading of 10:00:00.250 UTC and a shift of -5 s, Created ends in
			// T09:59:55.250Z; invariant culture keeps the digits and separators fixed regardless
			// of thread culture.
			var created = (DateTime.UtcNow + timeShift).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);

			// mustUnderstand="1" sits in the SOAP envelope namespace, and the xmlns attributes fix
			// the wsse and wsu prefixes.
			return new XElement(Security,
				new XAttribute(XNamespace.Xmlns + "wsse", XmlNamespaces.wsse),
				new XAttribute(XNamespace.Xmlns + "wsu", XmlNamespaces.wsu),
				new XAttribute(MustUnderstand, "1"),
				new XElement(UsernameToken,
					new XElement(Username, username),
					new XElement(Password, new XAttribute("Type", PasswordDigestType), ComputeDigest(nonce, created, password)),
					new XElement(Nonce, new XAttribute("EncodingType", Base64BinaryType), Convert.ToBase64String(nonce)),
					new XElement(Created, created)));
		}

		/// <summary>
		/// Hashes the nonce bytes, then UTF-8 created, then UTF-8 password, in that order, with a
		/// null password hashed as empty; a 16-byte nonce, the 24-character timestamp and a
		/// 6-character ASCII password give 46 bytes.
		/// </summary>
		public static string ComputeDigest(byte[] nonce, string created, string password)
		{
			var createdBytes = Encoding.UTF8.GetBytes(created);
			var passwordBytes = Encoding.UTF8.GetBytes(password ?? "");
			var data = new byte[nonce.Length + createdBytes.Length + passwordBytes.Length];
			Buffer.BlockCopy(nonce, 0, data, 0, nonce.Length);
			Buffer.BlockCopy(createdBytes, 0, data, nonce.Length, createdBytes.Length);
			Buffer.BlockCopy(passwordBytes, 0, data, nonce.Length + createdBytes.Length, passwordBytes.Length);
			using (var sha1 = SHA1.Create())
				return Convert.ToBase64String(sha1.ComputeHash(data));
		}
	}
}
