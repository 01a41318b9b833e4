/*
 * Collects namespace declarations keyed by URI, so each namespace is stored once with the first
 * prefix registered for it. Export writes them onto an element as xmlns attributes in insertion
 * order.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal sealed class XmlNamespacesCollection
	{
		private readonly List<XmlNamespaceSpecifier> _namespaces = new List<XmlNamespaceSpecifier>();

		public XmlNamespacesCollection()
		{
		}

		/// <summary>
		/// A later entry with the same URI but a different prefix is not stored; the earlier one is
		/// returned, and the caller should use its prefix.
		/// </summary>
		public XmlNamespaceSpecifier GetOrAddNamespace(XmlNamespaceSpecifier @namespace)
		{
			for (int i = 0; i < _namespaces.Count; i++)
			{
				if(_namespaces[i].Name == @namespace.Name)
					return _namespaces[i];
			}

			_namespaces.Add(@namespace);
			return @namespace;
		}

		public XmlNamespaceSpecifier GetOrAdd(string defaultPrefix, string namespaceName)
		{
			for (int i = 0; i < _namespaces.Count; i++)
			{
				if (_namespaces[i].Name == namespaceName)
					return _namespaces[i];
			}

			var @namespace = new XmlNamespaceSpecifier(defaultPrefix, namespaceName);
			_namespaces.Add(@namespace);
			return @namespace;
		}

		public void Export(XElement target)
		{
			Verify.Argument.IsNotNull(target, nameof(target));

			foreach (var ns in _namespaces)
			{
				// An empty or whitespace prefix becomes a default xmlns declaration. At most one
				// such entry can be exported to an element, since a second xmlns attribute makes
				// Add throw.
				if (!string.IsNullOrWhiteSpace(ns.Prefix))
					target.Add(new XAttribute(XNamespace.Xmlns + ns.Prefix, ns.Name));
				else
					target.Add(new XAttribute("xmlns", ns.Name));
			}
		}
	}
}
