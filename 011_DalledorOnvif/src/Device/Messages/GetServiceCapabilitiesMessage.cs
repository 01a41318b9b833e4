/*
 * Builds the SOAP request that asks a device for its service capabilities and turns the reply into
 * a DeviceServiceCapabilities object. ParseResponse finds the response element inside the envelope
 * body and locates the required Network, Security and System children and the optional Misc child.
 * It then hands each one to its own parser, which reads that element's attributes into the
 * matching Future type. The XName fields are built once and used by both the request and the
 * parsers. Section elements are qualified with the device namespace, while capability attributes
 * have no namespace.
 */
using System.Xml.Linq;
using Dalledor.Onvif.Device.Future;
using static Dalledor.Onvif.Device.Messages.XmlNames;
using static Dalledor.Onvif.XContainerExtensions;

namespace Dalledor.Onvif.Device.Messages;

using NetworkCapabilities = Future.NetworkCapabilities;
using SecurityCapabilities = Future.SecurityCapabilities;
using SystemCapabilities = Future.SystemCapabilities;

internal static class GetServiceCapabilitiesMessage
{
	private static readonly XName GetServiceCapabilities = XName.Get("GetServiceCapabilities", Namespaces.Devicewsdl);
	private static readonly XName GetServiceCapabilitiesResponse = XName.Get("GetServiceCapabilitiesResponse", Namespaces.Devicewsdl);

	private static readonly XName Capabilities = XName.Get("Capabilities", Namespaces.Devicewsdl);

	private static readonly XName Network = XName.Get("Network", Namespaces.Devicewsdl);
	/// <summary>
	/// Attribute names carry no namespace. This matches attributes written without a prefix,
	/// because such attributes belong to no namespace even when their element does.
	/// </summary>
	private static readonly XName IPFilter = XName.Get("IPFilter");
	private static readonly XName ZeroConfiguration = XName.Get("ZeroConfiguration");
	private static readonly XName IPVersion6 = XName.Get("IPVersion6");
	private static readonly XName DynDNS = XName.Get("DynDNS");
	private static readonly XName Dot11Configuration = XName.Get("Dot11Configuration");
	private static readonly XName Dot1XConfigurations = XName.Get("Dot1XConfigurations");
	private static readonly XName HostnameFromDHCP = XName.Get("HostnameFromDHCP");
	private static readonly XName NTP = XName.Get("NTP");
	private static readonly XName DHCPv6 = XName.Get("DHCPv6");

	private static readonly XName Security = XName.Get("Security", Namespaces.Devicewsdl);
	private static readonly XName TLS10 = XName.Get("TLS10");
	private static readonly XName TLS11 = XName.Get("TLS11");
	private static readonly XName TLS12 = XName.Get("TLS12");
	private static readonly XName OnboardKeyGeneration = XName.Get("OnboardKeyGeneration");
	private static readonly XName AccessPolicyConfig = XName.Get("AccessPolicyConfig");
	private static readonly XName DefaultAccessPolicy = XName.Get("DefaultAccessPolicy");
	private static readonly XName Dot1X = XName.Get("Dot1X");
	private static readonly XName RemoteUserHandling = XName.Get("RemoteUserHandling");
	private static readonly XName X509Token = XName.Get("X.509Token");
	private static readonly XName SAMLToken = XName.Get("SAMLToken");
	private static readonly XName KerberosToken = XName.Get("KerberosToken");
	private static readonly XName UsernameToken = XName.Get("UsernameToken");
	private static readonly XName HttpDigest = XName.Get("HttpDigest");
	private static readonly XName RELToken = XName.Get("RELToken");
	private static readonly XName SupportedEAPMethods = XName.Get("SupportedEAPMethods");
	private static readonly XName MaxUsers = XName.Get("MaxUsers");
	private static readonly XName MaxUserNameLength = XName.Get("MaxUserNameLength");
	private static readonly XName MaxPasswordLength = XName.Get("MaxPasswordLength");

	/// <summary>
	/// Inside this class, this field hides the System namespace. A qualified name such as
	/// System.Xml.Linq.XNamespace would resolve to this XName and fail to compile, which is why the
	/// code here uses the imported short names.
	/// </summary>
	private static readonly XName System = XName.Get("System", Namespaces.Devicewsdl);
	private static readonly XName DiscoveryResolve = XName.Get("DiscoveryResolve");
	private static readonly XName DiscoveryBye = XName.Get("DiscoveryBye");
	private static readonly XName RemoteDiscovery = XName.Get("RemoteDiscovery");
	private static readonly XName SystemBackup = XName.Get("SystemBackup");
	private static readonly XName SystemLogging = XName.Get("SystemLogging");
	private static readonly XName FirmwareUpgrade = XName.Get("FirmwareUpgrade");
	private static readonly XName HttpFirmwareUpgrade = XName.Get("HttpFirmwareUpgrade");
	private static readonly XName HttpSystemBackup = XName.Get("HttpSystemBackup");
	private static readonly XName HttpSystemLogging = XName.Get("HttpSystemLogging");
	private static readonly XName HttpSupportInformation = XName.Get("HttpSupportInformation");
	private static readonly XName StorageConfiguration = XName.Get("StorageConfiguration");
	private static readonly XName MaxStorageConfigurations = XName.Get("MaxStorageConfigurations");
	private static readonly XName GeoLocationEntries = XName.Get("GeoLocationEntries");
	private static readonly XName AutoGeo = XName.Get("AutoGeo");
	private static readonly XName StorageTypesSupported = XName.Get("StorageTypesSupported");

	private static readonly XName Misc = XName.Get("Misc", Namespaces.Devicewsdl);
	private static readonly XName AuxiliaryCommands = XName.Get("AuxiliaryCommands");

	/// <summary>
	/// Writes the envelope by hand. The two xmlns attributes bind the e and tds prefixes, so the
	/// serialized request uses them. The body holds one empty GetServiceCapabilities element with
	/// no parameters.
	/// </summary>
	public static XDocument BuildRequest() =>
		new XDocument(
			new XDeclaration("1.0", "utf-8", null),
			new XElement(XmlNames.Envelope,
				new XAttribute(XNamespace.Xmlns + "e", Namespaces.Envelope),
				new XAttribute(XNamespace.Xmlns + "tds", Namespaces.Devicewsdl),
				new XElement(XmlNames.Body,
					new XElement(GetServiceCapabilities))));

	/// <summary>
	/// Reads each attribute of the Network element by its unqualified name. It passes false as the
	/// fallback for flags and 0 for counts. XElement.Attribute returns null for any attribute that
	/// is absent, and the conversion helpers receive that null. Arguments must be given in the
	/// constructor's exact parameter order.
	/// </summary>
	private static NetworkCapabilities ParseNetworkCapabilities(XElement network)
	{
		var ipFilter = network.Attribute(IPFilter).ToBool(false);
		var zeroConfiguration = network.Attribute(ZeroConfiguration).ToBool(false);
		var ipVersion6 = network.Attribute(IPVersion6).ToBool(false);
		var dynDNS = network.Attribute(DynDNS).ToBool(false);
		var dot11Configuration = network.Attribute(Dot11Configuration).ToBool(false);
		var dot1xConfigurations = network.Attribute(Dot1XConfigurations).ToInt32(0);
		var hostnameFromDHCP = network.Attribute(HostnameFromDHCP).ToBool(false);
		var ntp = network.Attribute(NTP).ToInt32(0);
		var dhcpv6 = network.Attribute(DHCPv6).ToBool(false);

		return new NetworkCapabilities(ipFilter, zeroConfiguration, ipVersion6, dynDNS, dot11Configuration, dot1xConfigurations, hostnameFromDHCP, ntp, dhcpv6);
	}

	private static SecurityCapabilities ParseSecurityCapabilities(XElement security)
	{
		var tls10 = security.Attribute(TLS10).ToBool(false);
		var tls11 = security.Attribute(TLS11).ToBool(false);
		var tls12 = security.Attribute(TLS12).ToBool(false);
		var onboardKeyGeneration = security.Attribute(OnboardKeyGeneration).ToBool(false);
		var accessPolicyConfig = security.Attribute(AccessPolicyConfig).ToBool(false);
		var defaultAccessPolicy = security.Attribute(DefaultAccessPolicy).ToBool(false);
		var dot1X = security.Attribute(Dot1X).ToBool(false);
		var remoteUserHandling = security.Attribute(RemoteUserHandling).ToBool(false);
		var x509Token = security.Attribute(X509Token).ToBool(false);
		var samlToken = security.Attribute(SAMLToken).ToBool(false);
		var kerberosToken = security.Attribute(KerberosToken).ToBool(false);
		var usernameToken = security.Attribute(UsernameToken).ToBool(false);
		var httpDigest = security.Attribute(HttpDigest).ToBool(false);
		var relToken = security.Attribute(RELToken).ToBool(false);
		// The explicit string conversion of an XAttribute gives null when the attribute is absent,
		// so this value stays null and takes no fallback.
		var supportedEAPMethods = (string?)security.Attribute(SupportedEAPMethods);
		var maxUsers = security.Attribute(MaxUsers).ToInt32(0);
		var maxUserNameLength = security.Attribute(MaxUserNameLength).ToInt32(0);
		var maxPasswordLength = security.Attribute(MaxPasswordLength).ToInt32(0);

		// This call has eighteen positional arguments. The fourteen booleans share one type, so
		// swapping two of them would compile and mislabel those capabilities.
		return new SecurityCapabilities(tls10, tls11, tls12, onboardKeyGeneration, accessPolicyConfig, defaultAccessPolicy, dot1X, remoteUserHandling, x509Token, samlToken, kerberosToken, usernameToken, httpDigest, relToken,
			supportedEAPMethods, maxUsers, maxUserNameLength, maxPasswordLength);
	}

	/// <summary>
	/// Follows the same pattern as the other section parsers: eleven flags with false as the
	/// fallback, two counts with 0, and two string attributes that stay null when missing.
	/// </summary>
	private static SystemCapabilities ParseSystemCapabilities(XElement system)
	{
		var discoveryResolve = system.Attribute(DiscoveryResolve).ToBool(false);
		var discoveryBye = system.Attribute(DiscoveryBye).ToBool(false);
		var remoteDiscovery = system.Attribute(RemoteDiscovery).ToBool(false);
		var systemBackup = system.Attribute(SystemBackup).ToBool(false);
		var systemLogging = system.Attribute(SystemLogging).ToBool(false);
		var firmwareUpgrade = system.Attribute(FirmwareUpgrade).ToBool(false);
		var httpFirmwareUpgrade = system.Attribute(HttpFirmwareUpgrade).ToBool(false);
		var httpSystemBackup = system.Attribute(HttpSystemBackup).ToBool(false);
		var httpSystemLogging = system.Attribute(HttpSystemLogging).ToBool(false);
		var httpSupportInformation = system.Attribute(HttpSupportInformation).ToBool(false);
		var storageConfiguration = system.Attribute(StorageConfiguration).ToBool(false);
		var maxStorageConfigurations = system.Attribute(MaxStorageConfigurations).ToInt32(0);
		var geoLocationEntries = system.Attribute(GeoLocationEntries).ToInt32(0);
		var autoGeo = (string?)system.Attribute(AutoGeo);
		// Holds the StorageTypesSupported attribute and is passed as the last constructor
		// argument.
		var supportedTypesSupported = (string?)system.Attribute(StorageTypesSupported);

		return new SystemCapabilities(discoveryResolve, discoveryBye, remoteDiscovery, systemBackup, systemLogging, firmwareUpgrade, httpFirmwareUpgrade, httpSystemBackup, httpSystemLogging, httpSupportInformation,
			storageConfiguration, maxStorageConfigurations, geoLocationEntries, autoGeo, supportedTypesSupported);
	}

	/// <summary>
	/// Takes a possibly null element because Misc is optional. A missing element gives a null
	/// result rather than an empty object, so readers of DeviceServiceCapabilities.Misc must check
	/// it for null.
	/// </summary>
	private static MiscCapabillities? ParseMiscCapabilities(XElement? misc)
	{
		if (misc is null)
			return null;

		var auxiliaryCommands = (string?)misc.Attribute(AuxiliaryCommands);
		return new MiscCapabillities(auxiliaryCommands);
	}

	/// <summary>
	/// All four sections are located before any of them is parsed, so a missing Network, Security
	/// or System element is caught by the RequireElement lookups before any value is read. Misc is
	/// read with Element, which returns null for an absent child, so a reply without it is accepted
	/// and Misc is passed on as null.
	/// </summary>
	public static DeviceServiceCapabilities ParseResponse(XDocument response)
	{
		// The response element must sit under the envelope body, and Capabilities must sit
		// directly under that response element.
		var getServiceCapabilitiesResponse = Envelope.GetBody(response).RequireElement(GetServiceCapabilitiesResponse);
		var capabilities = getServiceCapabilitiesResponse.RequireElement(Capabilities);
		var network = capabilities.RequireElement(Network);
		var security = capabilities.RequireElement(Security);
		var system = capabilities.RequireElement(System);
		var misc = capabilities.Element(Misc);

		var networkCapabilities = ParseNetworkCapabilities(network);
		var securityCapabilities = ParseSecurityCapabilities(security);
		var systemCapabilities = ParseSystemCapabilities(system);
		var miscCapabillities = ParseMiscCapabilities(misc);

		return new DeviceServiceCapabilities(networkCapabilities, securityCapabilities, systemCapabilities, miscCapabillities);
	}
}
