/*
 * Immutable description of one device service. Capabilities is typed object and may be null, so
 * callers must test or cast it before use.
 */
namespace Dalledor.Onvif;

public class Service
{
    public Service(string @namespace, Uri address, object? capabilities, Version version)
    {
        Namespace = @namespace;
        Address = address;
        Capabilities = capabilities;
        Version = version;
    }

    public string Namespace { get; }
    public Uri Address { get; }
    public object? Capabilities { get; }
    public Version Version { get; }
}
