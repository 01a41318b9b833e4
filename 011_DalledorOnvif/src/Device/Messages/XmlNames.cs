using System.Xml.Linq;

namespace Dalledor.Onvif.Device.Messages;

/// <summary>
/// Names the device messages build their envelopes from (brought in by "using static").
/// </summary>
internal static class XmlNames
{
	public static readonly XName Envelope = Onvif.XmlNames.Envelope;
	public static readonly XName Header = Onvif.XmlNames.Header;
	public static readonly XName Body = Onvif.XmlNames.Body;
}

/// <summary>
/// The namespace URIs of the device messages.
/// </summary>
internal static class Namespaces
{
	public const string Envelope = XmlNamespaces.e;
	public const string Devicewsdl = XmlNamespaces.tds;
	public const string Schema = XmlNamespaces.tt;
}
