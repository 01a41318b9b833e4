namespace Dalledor.Onvif
{
	/// <summary>
	/// The namespace URIs that the names in XmlNames.cs and the parsers are built from.
	/// </summary>
	internal static partial class XmlNames
	{
		public const string SoapEnvelopeNamespace = XmlNamespaces.e;
		public const string OnvifAddressingNamespace = XmlNamespaces.w;
		public const string OnvifDiscoveryNamespace = XmlNamespaces.d;
		public const string OnvifSchemaNamespace = XmlNamespaces.tt;
	}
}
