/*
 * Builds the SOAP request for the device service's GetCapabilities call and turns its response
 * into a Capabilities object. BuildRequest puts one Category element in the request and hands it
 * to Envelope for wrapping. ParseResponse takes the body from Envelope, walks down to the
 * Capabilities element and passes each category subtree to its own private parser. Each parser
 * returns null when its subtree is absent, reads mandatory fields with RequireElement and optional
 * ones with Element, and turns a missing optional flag into false or a missing count into 0. All
 * element names come from the nested Schema class, so every namespace choice is made there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Device.Messages;

internal static class GetCapabilitiesMessage
{
    /// <summary>
    /// The enum value becomes the Category element's text through its ToString, so
    /// CapabilityCategory.All is sent as "All". The xmlns attribute declares the tds prefix for the
    /// device namespace, so the serialized element is written with that prefix.
    /// </summary>
    public static XDocument BuildRequest(CapabilityCategory category = CapabilityCategory.All)
    {
        XElement message = new(Schema.GetCapabilities,
            new XAttribute(XNamespace.Xmlns + "tds", OnvifNamespaces.Device),
            new XElement(Schema.Category, category));

        return Envelope.WrapRequest(message);
    }

    /// <summary>
    /// NotNullIfNotNull tells nullable analysis that a non-null element in gives a non-null result,
    /// so callers need no null check after passing a present element; the other category parsers
    /// follow the same pattern.
    /// </summary>
    [return: NotNullIfNotNull("analytics")]
    private static AnalyticsCapabilities? ParseAnalyticsCapabilities(XElement? analytics)
    {
        if (analytics is null)
            return null;

        // XAddr and both support flags are mandatory. The bool casts use XML boolean parsing, so
        // text such as "true" or "1" is accepted and any other text throws a FormatException.
        XElement xAddr = analytics.RequireElement(Schema.XAddr);
        XElement ruleSupport = analytics.RequireElement(Schema.RuleSupport);
        XElement analyticsModuleSupport = analytics.RequireElement(Schema.AnalyticsModuleSupport);

        // new Uri needs an absolute address, so relative or malformed XAddr text throws a
        // UriFormatException.
        return new AnalyticsCapabilities(new Uri((string)xAddr), (bool)ruleSupport, (bool)analyticsModuleSupport);
    }

    [return: NotNullIfNotNull("network")]
    private static NetworkCapabilities? ParseNetworkCapabilities(XElement? network)
    {
        if (network is null)
            return null;

        // Every Network flag is optional here, so a missing element maps to false instead of
        // failing.
        XElement? ipFilter = network.Element(Schema.IPFilter);
        XElement? zeroConfiguration = network.Element(Schema.ZeroConfiguration);
        XElement? iPVersion6 = network.Element(Schema.IPVersion6);
        XElement? dynDNS = network.Element(Schema.DynDNS);
        XElement? extension = network.Element(Schema.Extension);
        // Dot11Configuration is only looked for inside the Extension child, never directly under
        // Network. If Extension is absent, the null-conditional keeps this null and the flag
        // becomes false.
        XElement? dot11Configuration = extension?.Element(Schema.Dot11Configuration);

        return new NetworkCapabilities(
            ipFilter is not null ? (bool)ipFilter : false,
            zeroConfiguration is not null ? (bool)zeroConfiguration : false,
            iPVersion6 is not null ? (bool)iPVersion6 : false,
            dynDNS is not null ? (bool)dynDNS : false,
            dot11Configuration is not null ? (bool)dot11Configuration : false);
    }

    [return: NotNullIfNotNull("system")]
    private static SystemCapabilities? ParseSystemCapabilities(XElement? system)
    {
        if (system is null)
            return null;

        // The six discovery, backup, logging and firmware flags are mandatory; the HTTP variants
        // below are optional.
        XElement discoveryResolve = system.RequireElement(Schema.DiscoveryResolve);
        XElement discoveryBye = system.RequireElement(Schema.DiscoveryBye);
        XElement remoteDiscovery = system.RequireElement(Schema.RemoteDiscovery);
        XElement systemBackup = system.RequireElement(Schema.SystemBackup);
        XElement systemLogging = system.RequireElement(Schema.SystemLogging);
        XElement firmwareUpgrade = system.RequireElement(Schema.FirmwareUpgrade);
        // SupportedVersions may repeat. Each occurrence is parsed in document order, and when
        // there are none the list is empty rather than null.
        List<Version> supportedVersions = new();
        foreach (XElement version in system.Elements(Schema.SupportedVersions))
            supportedVersions.Add(Parsers.ParseVersion(version));
        XElement? extension = system.Element(Schema.Extension);
        // The four HTTP flags live only under the Extension child. A missing Extension or a
        // missing flag both yield false through the && short-circuit, which also keeps a null
        // element from reaching the cast.
        XElement? httpFirmwareUpgrade = extension?.Element(Schema.HttpFirmwareUpgrade);
        XElement? httpSystemBackup = extension?.Element(Schema.HttpSystemBackup);
        XElement? httpSystemLogging = extension?.Element(Schema.HttpSystemLogging);
        XElement? httpSupportInformation = extension?.Element(Schema.HttpSupportInformation);

        return new SystemCapabilities(
            (bool)discoveryResolve,
            (bool)discoveryBye,
            (bool)remoteDiscovery,
            (bool)systemBackup,
            (bool)systemLogging,
            (bool)firmwareUpgrade,
            supportedVersions,
            httpFirmwareUpgrade is not null && (bool)httpFirmwareUpgrade,
            httpSystemBackup is not null && (bool)httpSystemBackup,
            httpSystemLogging is not null && (bool)httpSystemLogging,
            httpSupportInformation is not null && (bool)httpSupportInformation);
    }

    [return: NotNullIfNotNull("io")]
    private static IOCapabilities? ParseIOCapabilities(XElement? io)
    {
        if (io is null)
            return null;

        // Both counts are optional and default to 0 when absent. Text that is present must be an
        // XML integer, or the int cast throws.
        XElement? inputConnectors = io.Element(Schema.InputConnectors);
        XElement? relayOutputs = io.Element(Schema.RelayOutputs);

        return new IOCapabilities(
            inputConnectors is not null ? (int)inputConnectors : 0,
            relayOutputs is not null ? (int)relayOutputs : 0);
    }

    [return: NotNullIfNotNull("security")]
    private static SecurityCapabilities? ParseSecurityCapabilities(XElement? security)
    {
        if (security is null)
            return null;

        // The eight base security flags are all mandatory.
        XElement tls11 = security.RequireElement(Schema.TLS11);
        XElement tls12 = security.RequireElement(Schema.TLS12);
        XElement onboardKeyGeneration = security.RequireElement(Schema.OnboardKeyGeneration);
        XElement accessPolicyConfig = security.RequireElement(Schema.AccessPolicyConfig);
        XElement x509Token = security.RequireElement(Schema.X509Token);
        XElement samlToken = security.RequireElement(Schema.SAMLToken);
        XElement kerberosToken = security.RequireElement(Schema.KerberosToken);
        XElement relToken = security.RequireElement(Schema.RELToken);
        XElement? extension = security.Element(Schema.Extension);
        // Extension itself is optional, but once present it must contain TLS1.0, because
        // RequireElement is reached only when extension is non-null. The same holds one level
        // deeper: a nested Extension inside the first must carry Dot1X and RemoteUserHandling.
        XElement? tls10 = extension?.RequireElement(Schema.TLS10);
        XElement? extension2 = extension?.Element(Schema.Extension);
        XElement? dot1X = extension2?.RequireElement(Schema.Dot1X);
        // The EAP method list stays empty unless the nested Extension exists. Each
        // SupportedEAPMethod occurrence is then added as an integer, in document order.
        List<int> supportedEAPMethod = new();
        if (extension2 is not null)
            foreach (XElement eapMethod in extension2.Elements(Schema.SupportedEAPMethod))
                supportedEAPMethod.Add((int)eapMethod);
        XElement? remoteUserHandling = extension2?.RequireElement(Schema.RemoteUserHandling);

        // Arguments follow the constructor's order, so TLS1.0 comes first although it is read
        // last. Absent extension flags become false.
        return new SecurityCapabilities(
            tls10 is not null && (bool)tls10,
            (bool)tls11,
            (bool)tls12,
            (bool)onboardKeyGeneration,
            (bool)accessPolicyConfig,
            (bool)x509Token,
            (bool)samlToken,
            (bool)kerberosToken,
            (bool)relToken,
            dot1X is not null && (bool)dot1X,
            supportedEAPMethod,
            remoteUserHandling is not null && (bool)remoteUserHandling);
    }

    [return: NotNullIfNotNull("device")]
    private static DeviceCapabilities? ParseDeviceCapabilities(XElement? device)
    {
        if (device is null)
            return null;

        // Only XAddr is mandatory for Device. Each subsection may be missing and then yields a
        // null member.
        XElement xAddr = device.RequireElement(Schema.XAddr);
        XElement? system = device.Element(Schema.System);
        XElement? network = device.Element(Schema.Network);
        XElement? security = device.Element(Schema.Security);
        XElement? io = device.Element(Schema.IO);

        // The constructor takes network before system, the reverse of the lookup order above, so
        // reordering these arguments would swap the two sections.
        return new DeviceCapabilities(
            new Uri((string)xAddr),
            ParseNetworkCapabilities(network),
            ParseSystemCapabilities(system),
            ParseIOCapabilities(io),
            ParseSecurityCapabilities(security));
    }

    [return: NotNullIfNotNull("events")]
    private static EventCapabilities? ParseEventCapabilities(XElement? events)
    {
        if (events is null)
            return null;

        // The address and all three WS event support flags are mandatory.
        XElement xAddr = events.RequireElement(Schema.XAddr);
        XElement wsSubscriptionPolicySupport = events.RequireElement(Schema.WSSubscriptionPolicySupport);
        XElement wsPullPointSupport = events.RequireElement(Schema.WSPullPointSupport);
        XElement wsPausableSubscriptionManagerInterfaceSupport = events.RequireElement(Schema.WSPausableSubscriptionManagerInterfaceSupport);

        return new EventCapabilities(
            new Uri((string)xAddr),
            (bool)wsSubscriptionPolicySupport,
            (bool)wsPullPointSupport,
            (bool)wsPausableSubscriptionManagerInterfaceSupport);
    }

    [return: NotNullIfNotNull("imaging")]
    private static ImagingCapabilities? ParseImagingCapabilities(XElement? imaging)
    {
        if (imaging is null)
            return null;

        // Imaging, like PTZ below, carries only its service address, and that address is required.
        XElement xAddr = imaging.RequireElement(Schema.XAddr);

        return new ImagingCapabilities(new Uri((string)xAddr));
    }

    /// <summary>
    /// Unlike the other parsers, this one takes a non-null element, because its caller reads
    /// StreamingCapabilities with RequireElement. Each of the three transport flags defaults to
    /// false when missing.
    /// </summary>
    private static RealTimeStreamingCapabilities ParseRealTimeStreamingCapabilities(XElement capabilities)
    {
        XElement? rtpMulticast = capabilities.Element(Schema.RTPMulticast);
        XElement? rtpTCP = capabilities.Element(Schema.RTP_TCP);
        XElement? rtpRTSPTCP = capabilities.Element(Schema.RTP_RTSP_TCP);

        return new RealTimeStreamingCapabilities(
            rtpMulticast is not null && (bool)rtpMulticast,
            rtpTCP is not null && (bool)rtpTCP,
            rtpRTSPTCP is not null && (bool)rtpRTSPTCP);
    }

    [return: NotNullIfNotNull("media")]
    private static MediaCapabilities? ParseMediaCapabilities(XElement? media)
    {
        if (media is null)
            return null;

        XElement xAddr = media.RequireElement(Schema.XAddr);
        // StreamingCapabilities is mandatory. Extension is optional, but if present it must hold
        // ProfileCapabilities, which in turn must hold MaximumNumberOfProfiles. Without Extension
        // the profile limit is reported as 0.
        XElement streamingCapabilities = media.RequireElement(Schema.StreamingCapabilities);
        XElement? extension = media.Element(Schema.Extension);
        XElement? profileCapabilities = extension?.RequireElement(Schema.ProfileCapabilities);
        XElement? maximumNumberOfProfiles = profileCapabilities?.RequireElement(Schema.MaximumNumberOfProfiles);

        return new MediaCapabilities(
            new Uri((string)xAddr),
            ParseRealTimeStreamingCapabilities(streamingCapabilities),
            maximumNumberOfProfiles is not null ? (int)maximumNumberOfProfiles : 0);
    }

    [return: NotNullIfNotNull("ptz")]
    private static PTZCapabilities? ParsePTZCapabilities(XElement? ptz)
    {
        if (ptz is null)
            return null;

        XElement xAddr = ptz.RequireElement(Schema.XAddr);

        return new PTZCapabilities(new Uri((string)xAddr));
    }

    [return: NotNullIfNotNull("io")]
    private static DeviceIOCapabilities? ParseDeviceIOCapabilities(XElement? io)
    {
        if (io is null)
            return null;

        // The returned object carries no values, so only the presence of the element decides
        // between null and an instance.
        return new DeviceIOCapabilities();
    }

    public static Capabilities ParseResponse(XDocument response)
    {
        // The lookup chain runs Body, then GetCapabilitiesResponse, then Capabilities, and both
        // wrappers are mandatory.
        XElement body = Envelope.GetBody(response);
        XElement getCapabilitiesResponse = body.RequireElement(Schema.GetCapabilitiesResponse);
        XElement capabilities = getCapabilitiesResponse.RequireElement(Schema.Capabilities);

        // Each category is optional and is passed as the possibly null result of Element. For
        // example, a device that reports only Device and Media yields a Capabilities whose
        // Analytics, Events, Imaging and PTZ members are null.
        return new Capabilities(
            ParseAnalyticsCapabilities(capabilities.Element(Schema.Analytics)),
            ParseDeviceCapabilities(capabilities.Element(Schema.Device)),
            ParseEventCapabilities(capabilities.Element(Schema.Events)),
            ParseImagingCapabilities(capabilities.Element(Schema.Imaging)),
            ParseMediaCapabilities(capabilities.Element(Schema.Media)),
            ParsePTZCapabilities(capabilities.Element(Schema.PTZ)));
    }

    /// <summary>
    /// The request and response wrapper names use the device namespace, while every capability
    /// element inside them uses the shared schema namespace. Extension and XAddr are reused at
    /// every nesting level where they appear.
    /// </summary>
    private static class Schema
    {
        public static readonly XName GetCapabilities = XName.Get("GetCapabilities", OnvifNamespaces.Device);
        public static readonly XName Category = XName.Get("Category", OnvifNamespaces.Device);
        public static readonly XName GetCapabilitiesResponse = XName.Get("GetCapabilitiesResponse", OnvifNamespaces.Device);
        public static readonly XName Capabilities = XName.Get("Capabilities", OnvifNamespaces.Device);
        public static readonly XName Analytics = XName.Get("Analytics", OnvifNamespaces.Schema);
        public static readonly XName RuleSupport = XName.Get("RuleSupport", OnvifNamespaces.Schema);
        public static readonly XName AnalyticsModuleSupport = XName.Get("AnalyticsModuleSupport", OnvifNamespaces.Schema);
        public static readonly XName Device = XName.Get("Device", OnvifNamespaces.Schema);
        public static readonly XName System = XName.Get("System", OnvifNamespaces.Schema);
        public static readonly XName DiscoveryResolve = XName.Get("DiscoveryResolve", OnvifNamespaces.Schema);
        public static readonly XName DiscoveryBye = XName.Get("DiscoveryBye", OnvifNamespaces.Schema);
        public static readonly XName RemoteDiscovery = XName.Get("RemoteDiscovery", OnvifNamespaces.Schema);
        public static readonly XName SystemBackup = XName.Get("SystemBackup", OnvifNamespaces.Schema);
        public static readonly XName SystemLogging = XName.Get("SystemLogging", OnvifNamespaces.Schema);
        public static readonly XName FirmwareUpgrade = XName.Get("FirmwareUpgrade", OnvifNamespaces.Schema);
        public static readonly XName SupportedVersions = XName.Get("SupportedVersions", OnvifNamespaces.Schema);
        public static readonly XName HttpFirmwareUpgrade = XName.Get("HttpFirmwareUpgrade", OnvifNamespaces.Schema);
        public static readonly XName HttpSystemBackup = XName.Get("HttpSystemBackup", OnvifNamespaces.Schema);
        public static readonly XName HttpSystemLogging = XName.Get("HttpSystemLogging", OnvifNamespaces.Schema);
        public static readonly XName HttpSupportInformation = XName.Get("HttpSupportInformation", OnvifNamespaces.Schema);
        public static readonly XName Network = XName.Get("Network", OnvifNamespaces.Schema);
        public static readonly XName IPFilter = XName.Get("IPFilter", OnvifNamespaces.Schema);
        public static readonly XName ZeroConfiguration = XName.Get("ZeroConfiguration", OnvifNamespaces.Schema);
        public static readonly XName IPVersion6 = XName.Get("IPVersion6", OnvifNamespaces.Schema);
        public static readonly XName DynDNS = XName.Get("DynDNS", OnvifNamespaces.Schema);
        public static readonly XName Dot11Configuration = XName.Get("Dot11Configuration", OnvifNamespaces.Schema);
        public static readonly XName IO = XName.Get("IO", OnvifNamespaces.Schema);
        public static readonly XName InputConnectors = XName.Get("InputConnectors", OnvifNamespaces.Schema);
        public static readonly XName RelayOutputs = XName.Get("RelayOutputs", OnvifNamespaces.Schema);
        public static readonly XName Auxiliary = XName.Get("Auxiliary", OnvifNamespaces.Schema);
        public static readonly XName AuxiliaryCommands = XName.Get("AuxiliaryCommands", OnvifNamespaces.Schema);
        public static readonly XName Security = XName.Get("Security", OnvifNamespaces.Schema);
        /// <summary>
        /// Local names such as TLS1.1 and X.509Token contain dots, which XML allows in names, so
        /// these C# field names differ from the element names they stand for.
        /// </summary>
        public static readonly XName TLS11 = XName.Get("TLS1.1", OnvifNamespaces.Schema);
        public static readonly XName TLS12 = XName.Get("TLS1.2", OnvifNamespaces.Schema);
        public static readonly XName OnboardKeyGeneration = XName.Get("OnboardKeyGeneration", OnvifNamespaces.Schema);
        public static readonly XName AccessPolicyConfig = XName.Get("AccessPolicyConfig", OnvifNamespaces.Schema);
        public static readonly XName X509Token = XName.Get("X.509Token", OnvifNamespaces.Schema);
        public static readonly XName SAMLToken = XName.Get("SAMLToken", OnvifNamespaces.Schema);
        public static readonly XName KerberosToken = XName.Get("KerberosToken", OnvifNamespaces.Schema);
        public static readonly XName RELToken = XName.Get("RELToken", OnvifNamespaces.Schema);
        public static readonly XName TLS10 = XName.Get("TLS1.0", OnvifNamespaces.Schema);
        public static readonly XName Dot1X = XName.Get("Dot1X", OnvifNamespaces.Schema);
        public static readonly XName SupportedEAPMethod = XName.Get("SupportedEAPMethod", OnvifNamespaces.Schema);
        public static readonly XName RemoteUserHandling = XName.Get("RemoteUserHandling", OnvifNamespaces.Schema);
        public static readonly XName Events = XName.Get("Events", OnvifNamespaces.Schema);
        public static readonly XName WSSubscriptionPolicySupport = XName.Get("WSSubscriptionPolicySupport", OnvifNamespaces.Schema);
        public static readonly XName WSPullPointSupport = XName.Get("WSPullPointSupport", OnvifNamespaces.Schema);
        public static readonly XName WSPausableSubscriptionManagerInterfaceSupport = XName.Get("WSPausableSubscriptionManagerInterfaceSupport", OnvifNamespaces.Schema);
        public static readonly XName Imaging = XName.Get("Imaging", OnvifNamespaces.Schema);
        public static readonly XName Media = XName.Get("Media", OnvifNamespaces.Schema);
        public static readonly XName StreamingCapabilities = XName.Get("StreamingCapabilities", OnvifNamespaces.Schema);
        public static readonly XName RTPMulticast = XName.Get("RTPMulticast", OnvifNamespaces.Schema);
        public static readonly XName RTP_TCP = XName.Get("RTP_TCP", OnvifNamespaces.Schema);
        public static readonly XName RTP_RTSP_TCP = XName.Get("RTP_RTSP_TCP", OnvifNamespaces.Schema);
        public static readonly XName ProfileCapabilities = XName.Get("ProfileCapabilities", OnvifNamespaces.Schema);
        public static readonly XName MaximumNumberOfProfiles = XName.Get("MaximumNumberOfProfiles", OnvifNamespaces.Schema);
        public static readonly XName PTZ = XName.Get("PTZ", OnvifNamespaces.Schema);
        public static readonly XName DeviceIO = XName.Get("DeviceIO", OnvifNamespaces.Schema);
        public static readonly XName VideoSources = XName.Get("VideoSources", OnvifNamespaces.Schema);
        public static readonly XName VideoOutputs = XName.Get("VideoOutputs", OnvifNamespaces.Schema);
        public static readonly XName AudioSources = XName.Get("AudioSources", OnvifNamespaces.Schema);
        public static readonly XName AudioOutputs = XName.Get("AudioOutputs", OnvifNamespaces.Schema);
        public static readonly XName Display = XName.Get("Display", OnvifNamespaces.Schema);
        public static readonly XName FixedLayout = XName.Get("FixedLayout", OnvifNamespaces.Schema);
        public static readonly XName Recording = XName.Get("Recording", OnvifNamespaces.Schema);
        public static readonly XName ReceiverSource = XName.Get("ReceiverSource", OnvifNamespaces.Schema);
        public static readonly XName MediaProfileSource = XName.Get("MediaProfileSource", OnvifNamespaces.Schema);
        public static readonly XName DynamicRecordings = XName.Get("DynamicRecordings", OnvifNamespaces.Schema);
        public static readonly XName DynamicTracks = XName.Get("DynamicTracks", OnvifNamespaces.Schema);
        public static readonly XName MaxStringLength = XName.Get("MaxStringLength", OnvifNamespaces.Schema);
        public static readonly XName Search = XName.Get("Search", OnvifNamespaces.Schema);
        public static readonly XName MetadataSearch = XName.Get("MetadataSearch", OnvifNamespaces.Schema);
        public static readonly XName Replay = XName.Get("Replay", OnvifNamespaces.Schema);
        public static readonly XName Receiver = XName.Get("Receiver", OnvifNamespaces.Schema) ;
        public static readonly XName SupportedReceivers = XName.Get("SupportedReceivers", OnvifNamespaces.Schema);
        public static readonly XName MaximumRTSPURILength = XName.Get("MaximumRTSPURILength", OnvifNamespaces.Schema);
        public static readonly XName AnalyticsDevice = XName.Get("AnalyticsDevice", OnvifNamespaces.Schema);
        public static readonly XName Extension = XName.Get("Extension", OnvifNamespaces.Schema);
        public static readonly XName XAddr = XName.Get("XAddr", OnvifNamespaces.Schema);
    }
}
