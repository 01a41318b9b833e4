/*
 * Builds the request that asks a device to reboot and extracts the text message from the device's
 * reply.
 */
using System.Xml.Linq;
using static Dalledor.Onvif.XContainerExtensions;

namespace Dalledor.Onvif.Device.Messages;

internal static class SystemRebootMessage
{
	private static class Schema
	{
		public static readonly XName SystemReboot = XName.Get("SystemReboot", Namespaces.Devicewsdl);
		public static readonly XName SystemRebootResponse = XName.Get("SystemRebootResponse", Namespaces.Devicewsdl);

		public static readonly XName Message = XName.Get("Message", Namespaces.Devicewsdl);
	}

	public static XDocument BuildRequest() =>
		Envelope.WrapRequest(new XElement(Schema.SystemReboot, new XAttribute(System.Xml.Linq.XNamespace.Xmlns + "tds", Namespaces.Devicewsdl)));

	public static string? ParseResponse(XDocument response)
	{
		var systemRebootResponse = Envelope.GetBody(response).RequireElement(Schema.SystemRebootResponse);
		// Message is required. The cast returns the element's text, which is an empty string
		// rather than null when the element is empty.
		return (string?)systemRebootResponse.RequireElement(Schema.Message);
	}
}
