using System.IO;
using Dalledor;
using Dalledor.AppUtility;
using Recar2.Models;

namespace Recar2.Protection
{
	/// <summary>
	/// Model decoder of a logged-in dongle: the model streams are decrypted by the dongle's own
	/// engine, so models load only while the dongle that holds the key is present. The encrypted
	/// resources carry no name postfix of their own.
	/// </summary>
	internal sealed class GuardantDecoder : IDecoder
	{
		private readonly GuardantProtection _guardantProtection;

		public GuardantDecoder(GuardantProtection guardantProtection)
		{
			Verify.Argument.IsNotNull(guardantProtection, nameof(guardantProtection));
			_guardantProtection = guardantProtection;
		}

		public string GetPostfix() => string.Empty;

		public Stream Decode(Stream stream) => GuardantCryptoStream.CreateDecryptStream(stream, _guardantProtection);
	}
}
