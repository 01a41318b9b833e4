/*
 * Holds XML namespace names for SOAP, WS-Addressing, WS-Discovery, the ONVIF services and the
 * OASIS notification, resource and security schemas, under short prefix-style names. As constants
 * they can be used in attribute arguments and switch cases. XML namespace names compare as exact
 * strings, so any changed character stops elements from matching.
 */
namespace Dalledor.Onvif;

internal static class XmlNamespaces
{
    /// <summary>
    /// SOAP 1.2 envelope namespace; SOAP 1.1 uses a different one.
    /// </summary>
    public const string e = "http://www.w3.org/2003/05/soap-envelope";
    /// <summary>
    /// WS-Addressing namespace; the next line is WS-Discovery.
    /// </summary>
    public const string w = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
    public const string d = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
    /// <summary>
    /// ONVIF service WSDL namespaces, one per service.
    /// </summary>
    public const string tds = "http://www.onvif.org/ver10/device/wsdl";
    public const string tev = "http://www.onvif.org/ver10/events/wsdl";
    public const string tls = "http://www.onvif.org/ver10/display/wsdl";
    public const string tmd = "http://www.onvif.org/ver10/deviceIO/wsdl";
    /// <summary>
    /// Imaging, PTZ and analytics sit under ver20 paths, unlike the ver10 services around them.
    /// </summary>
    public const string timg = "http://www.onvif.org/ver20/imaging/wsdl";
    public const string trt = "http://www.onvif.org/ver10/media/wsdl";
    public const string tptz = "http://www.onvif.org/ver20/ptz/wsdl";
    public const string trv = "http://www.onvif.org/ver10/receiver/wsdl";
    public const string trc = "http://www.onvif.org/ver10/recording/wsdl";
    public const string tse = "http://www.onvif.org/ver10/search/wsdl";
    public const string trp = "http://www.onvif.org/ver10/replay/wsdl";
    public const string tan = "http://www.onvif.org/ver20/analytics/wsdl";
    public const string tad = "http://www.onvif.org/ver10/analyticsdevice/wsdl";
    public const string tas = "http://www.onvif.org/ver10/advancedsecurity/wsdl";
    public const string tdn = "http://www.onvif.org/ver10/network/wsdl";
    /// <summary>
    /// Shared ONVIF schema types, then ONVIF error codes.
    /// </summary>
    public const string tt = "http://www.onvif.org/ver10/schema";
    public const string ter = "http://www.onvif.org/ver10/error";
    /// <summary>
    /// WS-Notification base namespaces, followed by the WS-ResourceFramework fault and
    /// resource-property namespaces and WS-Topics.
    /// </summary>
    public const string wsnt = "http://docs.oasis-open.org/wsn/b-2";
    public const string wsntw = "http://docs.oasis-open.org/wsn/bw-2";
    public const string wsrfbf = "http://docs.oasis-open.org/wsrf/bf-2";
    public const string wsrfr = "http://docs.oasis-open.org/wsrf/r-2";
    public const string wsrfrw = "http://docs.oasis-open.org/wsrf/rw-2";
    public const string wstop = "http://docs.oasis-open.org/wsn/t-1";
    /// <summary>
    /// WS-Security extension and utility namespaces.
    /// </summary>
    public const string wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
    public const string wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
}
