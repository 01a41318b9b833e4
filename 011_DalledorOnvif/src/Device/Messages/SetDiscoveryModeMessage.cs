/*
 * Builds the request that sets a device's discovery mode and checks that the reply contains the
 * matching response element.
 */
using System.Xml.Linq;
using static Dalledor.Onvif.Device.Messages.XmlNames;
using static Dalledor.Onvif.XContainerExtensions;

namespace Dalledor.Onvif.Device.Messages;

internal static class SetDiscoveryModeMessage
{
	private static class Schema
	{
		public static readonly XName SetDiscoveryMode = XName.Get("SetDiscoveryMode", Namespaces.Devicewsdl);
		public static readonly XName SetDiscoveryModeResponse = XName.Get("SetDiscoveryModeResponse", Namespaces.Devicewsdl);

		public static readonly XName DiscoveryMode = XName.Get("DiscoveryMode", Namespaces.Devicewsdl);
	}

	/// <summary>
	/// The enum is added as element content, and XLinq writes it through ToString. The member name
	/// is therefore the text the device receives.
	/// </summary>
	public static XDocument BuildRequest(DiscoveryMode discoveryMode) =>
		Envelope.WrapRequest(
			new XElement(Schema.SetDiscoveryMode,
				new XAttribute(System.Xml.Linq.XNamespace.Xmlns + "tds", Namespaces.Devicewsdl),
				new XElement(Schema.DiscoveryMode, discoveryMode)));

	/// <summary>
	/// Nothing is returned, and any content inside the response element is ignored. Only the
	/// RequireElement lookup on the body is performed.
	/// </summary>
	public static void ParseResponse(XDocument response) =>
		Envelope.GetBody(response).RequireElement(Schema.SetDiscoveryModeResponse);
}
