/*
 * Names a service type, optionally qualified by an XML namespace.
 */
namespace Dalledor.Onvif;

public sealed class ServiceType
{
    public ServiceType(string name)
    {
        Name = name;
    }

    public ServiceType(XmlNamespaceSpecifier @namespace, string name)
    {
        Namespace = @namespace;
        Name = name;
    }

    public XmlNamespaceSpecifier? Namespace { get; }
    public string Name { get; }

    /// <summary>
    /// Example: NetworkVideoTransmitter prints as tdn:NetworkVideoTransmitter, while an instance
    /// built with only a name prints just the name.
    /// </summary>
    public override string ToString() => Namespace is null ? Name : $"{Namespace.Prefix}:{Name}";


    public static ServiceType NetworkVideoTransmitter { get; } =
        new ServiceType(new XmlNamespaceSpecifier("tdn", "http://www.onvif.org/ver10/network/wsdl"),
            "NetworkVideoTransmitter");
}
