/*
 * Builds the request that lists a device's services and turns the reply into a list of Service
 * objects. ParseResponse walks every Service child of the response element and passes each one to
 * ParseService. ParseService reads the service's namespace, address and version.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using static Dalledor.Onvif.Device.Messages.XmlNames;
using static Dalledor.Onvif.XContainerExtensions;

namespace Dalledor.Onvif.Device.Messages;

internal static class GetServicesMessage
{
	private static readonly XName GetServices = XName.Get("GetServices", Namespaces.Devicewsdl);
	private static readonly XName GetServicesResponse = XName.Get("GetServicesResponse", Namespaces.Devicewsdl);

	private static readonly XName IncludeCapability = XName.Get("IncludeCapability", Namespaces.Devicewsdl);
	private static readonly XName Service = XName.Get("Service", Namespaces.Devicewsdl);
	private static readonly XName Namespace = XName.Get("Namespace", Namespaces.Devicewsdl);
	private static readonly XName XAddr = XName.Get("XAddr", Namespaces.Devicewsdl);
	private static readonly XName Capabilities = XName.Get("Capabilities", Namespaces.Devicewsdl);
	private static readonly XName Version = XName.Get("Version", Namespaces.Devicewsdl);

	private static object? ParseCapabilities(string @namespace, XElement? capabilities) =>
		null;

	/// <summary>
	/// Namespace, XAddr and Version are required children, while Capabilities is optional. The
	/// XAddr text goes to the Uri constructor, which throws UriFormatException for text that is not
	/// an absolute URI, so one malformed entry makes the whole parse fail.
	/// </summary>
	private static Service ParseService(XElement service)
	{
		var @namespace = service.RequireElement(Namespace);
		var xaddr = service.RequireElement(XAddr);
		var capabilities = service.Element(Capabilities);
		var version = service.RequireElement(Version);

		return new Service(@namespace.Value, new Uri((string)xaddr), ParseCapabilities(@namespace.Value, capabilities), Parsers.ParseVersion(version));
	}

	public static IReadOnlyList<Service> ParseResponse(XDocument response)
	{
		var getServicesResponse = Envelope.GetBody(response).RequireElement(GetServicesResponse);
		var services = new List<Service>();
		// When the response has no Service children, Elements yields nothing and the result is an
		// empty list. Services keep the order they have in the reply.
		foreach (var service in getServicesResponse.Elements(Service))
			services.Add(ParseService(service));

		return services;
	}

	/// <summary>
	/// The bool content is written as the XML text true or false.
	/// </summary>
	public static XDocument BuildRequest(bool includeCapability) =>
		new XDocument(
			new XDeclaration("1.0", "utf-8", null),
			new XElement(XmlNames.Envelope,
				new XAttribute(System.Xml.Linq.XNamespace.Xmlns + "e", Namespaces.Envelope),
				new XAttribute(System.Xml.Linq.XNamespace.Xmlns + "tds", Namespaces.Devicewsdl),
				new XElement(XmlNames.Body,
					new XElement(GetServices,
						new XElement(IncludeCapability, includeCapability)))));
}
