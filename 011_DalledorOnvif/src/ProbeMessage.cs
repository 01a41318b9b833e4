/*
 * Builds a WS-Discovery Probe request as a SOAP 1.2 envelope serialized to bytes. Both Build
 * overloads register the e, w and d prefixes and then turn the service types into the Types text,
 * which can add namespaces to the shared collection. Every namespace is then exported onto the
 * envelope before the header and body are added. The types must be serialized before Export, or
 * any prefix they introduce would not be declared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace Dalledor.Onvif {
	internal static class ProbeMessage {
		private static XmlNamespacesCollection DefineNamespaces() {
			var namespaces = new XmlNamespacesCollection();
			namespaces.GetOrAdd("e", "http://www.w3.org/2003/05/soap-envelope");
			namespaces.GetOrAdd("w", "http://schemas.xmlsoap.org/ws/2004/08/addressing");
			namespaces.GetOrAdd("d", "http://schemas.xmlsoap.org/ws/2005/04/discovery");

			return namespaces;
		}

		/// <summary>
		/// A type whose namespace maps to a non-blank prefix becomes prefix:Name; otherwise the
		/// bare Name is used.
		/// </summary>
		private static string SerializeType(XmlNamespacesCollection namespaces, ServiceType serviceType) {
			if(serviceType.Namespace != null) {
				XmlNamespaceSpecifier namespaceSpecifier = namespaces.GetOrAddNamespace(serviceType.Namespace);
				if(!String.IsNullOrWhiteSpace(namespaceSpecifier.Prefix)) {
					return namespaceSpecifier.Prefix + ":" + serviceType.Name;
				}
			}

			return serviceType.Name;
		}

		private static string SerializeTypes(XmlNamespacesCollection namespaces, IEnumerable<ServiceType> serviceTypes) {
			// A null sequence gives an empty Types value.
			if(serviceTypes == null) {
				return String.Empty;
			}

			StringBuilder builder = new StringBuilder();
			foreach(var serviceType in serviceTypes) {
				// A space goes before every entry except the first, giving a list such as "a:X
				// b:Y".
				if(builder.Length != 0) builder.Append(' ');

				if(serviceType.Namespace != null) {
					XmlNamespaceSpecifier namespaceSpecifier = namespaces.GetOrAddNamespace(serviceType.Namespace);
					if(!String.IsNullOrWhiteSpace(namespaceSpecifier.Prefix)) {
						builder.Append(namespaceSpecifier.Prefix);
						builder.Append(':');
					}
					builder.Append(serviceType.Name);
				} else {
					builder.Append(serviceType.Name);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// messageId is copied into MessageID unchanged; To and Action hold the fixed discovery
		/// target and the Probe action.
		/// </summary>
		private static XElement BuildHeader(string messageId) {
			return new XElement(XmlNames.Header,
				new XElement(XmlNames.MessageID,
					messageId
				),
				new XElement(XmlNames.To,
					"urn:schemas-xmlsoap-org:ws:2005:04:discovery"
				),
				new XElement(XmlNames.Action,
					"http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe"
				)
			);
		}

		private static XElement BuildBody(string types) {
			return new XElement(XmlNames.Body,
				new XElement(XmlNames.Probe,
					new XElement(XmlNames.Types,
						types
					)
				)
			);
		}

		public static ArraySegment<byte> Build(string messageId, ServiceType serviceType) {
			XmlNamespacesCollection namespaces = DefineNamespaces();
			string serviceTypes = SerializeType(namespaces, serviceType);

			XElement envelope = new XElement(XmlNames.Envelope);
			namespaces.Export(envelope);
			envelope.Add(BuildHeader(messageId));
			envelope.Add(BuildBody(serviceTypes));

			var document = new XDocument(
				new XDeclaration("1.0", "utf-8", null),
				envelope
			);

			return XmlHelper.Serialize(document);
		}

		/// <summary>
		/// With no types given, params supplies an empty array, so Build(messageId) sends an empty
		/// Types list.
		/// </summary>
		public static ArraySegment<byte> Build(string messageId, params ServiceType[] serviceTypes) {
			var namespaces = DefineNamespaces();
			string st = SerializeTypes(namespaces, serviceTypes);

			XElement envelope = new XElement(XmlNames.Envelope);
			namespaces.Export(envelope);
			envelope.Add(BuildHeader(messageId));
			envelope.Add(BuildBody(st));

			var document = new XDocument(
				new XDeclaration("1.0", "utf-8", null),
				envelope
			);

			return XmlHelper.Serialize(document);
		}
	}
}
