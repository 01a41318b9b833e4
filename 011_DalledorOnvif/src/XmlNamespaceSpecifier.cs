/*
 * Pairs a namespace prefix with its URI. ToString gives only the URI, and equality is by
 * reference.
 */
namespace Dalledor.Onvif
{
	public sealed class XmlNamespaceSpecifier
	{
		public XmlNamespaceSpecifier(string prefix, string namespaceName)
		{
			Prefix = prefix;
			Name = namespaceName;
		}

		public string Prefix { get; }

		public string Name { get; }

		public override string ToString() => Name;
	}
}
