/*
 * Shared XName constants for SOAP message handling. Envelope, Header and Body use the SOAP
 * envelope namespace. MessageID, RelatesTo, To, Action, EndpointReference and Address use the
 * addressing namespace. Probe and match names use the discovery namespace. Lookups such as
 * Element(XmlNames.Body) match on both local name and namespace, so an element with the right name
 * in another namespace is not found.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal static partial class XmlNames
	{
		public static readonly XName Envelope =
			XName.Get("Envelope", XmlNames.SoapEnvelopeNamespace);

		public static readonly XName Header =
			XName.Get("Header", XmlNames.SoapEnvelopeNamespace);

		/// <summary>
		/// AppSequence is placed in the discovery namespace, not the envelope namespace like
		/// Header.
		/// </summary>
		public static readonly XName AppSequence =
			XName.Get("AppSequence", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName Body =
			XName.Get("Body", XmlNames.SoapEnvelopeNamespace);

		public static readonly XName MessageID =
			XName.Get("MessageID", XmlNames.OnvifAddressingNamespace);

		public static readonly XName RelatesTo =
			XName.Get("RelatesTo", XmlNames.OnvifAddressingNamespace);

		public static readonly XName To =
			XName.Get("To", XmlNames.OnvifAddressingNamespace);

		public static readonly XName Action =
			XName.Get("Action", XmlNames.OnvifAddressingNamespace);

		public static readonly XName ProbeMatches =
			XName.Get("ProbeMatches", XmlNames.OnvifDiscoveryNamespace);

		/// <summary>
		/// EndpointReference and Address take the addressing namespace, while ProbeMatch and the
		/// names around it take the discovery namespace.
		/// </summary>
		public static readonly XName EndpointReference =
			XName.Get("EndpointReference", XmlNames.OnvifAddressingNamespace);

		public static readonly XName Address =
			XName.Get("Address", XmlNames.OnvifAddressingNamespace);

		public static readonly XName ProbeMatch =
			XName.Get("ProbeMatch", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName Probe =
			XName.Get("Probe", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName Types =
			XName.Get("Types", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName Scopes =
			XName.Get("Scopes", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName XAddrs =
			XName.Get("XAddrs", XmlNames.OnvifDiscoveryNamespace);

		public static readonly XName MetadataVersion =
			XName.Get("MetadataVersion", XmlNames.OnvifDiscoveryNamespace);
	}
}
