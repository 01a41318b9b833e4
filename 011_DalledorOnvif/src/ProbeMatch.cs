using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	/// <summary>
	/// One ProbeMatch of a WS-Discovery answer: the device's endpoint reference, its scopes and the
	/// addresses (XAddrs) its device service answers on.
	/// </summary>
	public class ProbeMatch
	{
		/// <summary>
		/// Scopes and XAddrs are whitespace-separated lists; an address that is not an absolute URI
		/// is skipped.
		/// </summary>
		internal static ProbeMatch Parse(XElement probeMatch)
		{
			var address = probeMatch.Element(XmlNames.EndpointReference)?.Element(XmlNames.Address);
			var scopes = ((string)probeMatch.Element(XmlNames.Scopes) ?? "")
				.Split(Parsers.WhitespaceChars, StringSplitOptions.RemoveEmptyEntries);

			var addresses = new List<Uri>();
			foreach (var xaddr in ((string)probeMatch.Element(XmlNames.XAddrs) ?? "")
				.Split(Parsers.WhitespaceChars, StringSplitOptions.RemoveEmptyEntries))
			{
				if (Uri.TryCreate(xaddr, UriKind.Absolute, out var uri))
					addresses.Add(uri);
			}

			return new ProbeMatch(new EndpointReference((string)address), scopes, addresses);
		}

		public ProbeMatch(EndpointReference endpointReference, IReadOnlyList<string> scopes, IReadOnlyList<Uri> addresses)
		{
			EndpointReference = endpointReference;
			Scopes = scopes;
			Addresses = addresses;
		}

		public EndpointReference EndpointReference { get; }

		public IReadOnlyList<string> Scopes { get; }

		public IReadOnlyList<Uri> Addresses { get; }
	}
}
