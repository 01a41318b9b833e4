namespace Dalledor.Onvif;

/// <summary>
/// Service namespaces by name, as the GetCapabilities and GetDeviceInformation messages use them.
/// </summary>
internal static class OnvifNamespaces
{
    public const string Device = XmlNamespaces.tds;
    public const string Schema = XmlNamespaces.tt;
}
