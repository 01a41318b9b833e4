/*
 * Pulls a SOAP fault out of a response document by following Envelope, Body and Fault in the SOAP
 * envelope namespace. The fault code is read recursively through nested Subcode elements. The
 * reason and detail texts come from their Text children. A document with no fault returns null.
 */
using System;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal static class SoapFaultMessage
	{
		private static readonly XName Fault = XName.Get("Fault", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Code = XName.Get("Code", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Subcode = XName.Get("Subcode", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Value = XName.Get("Value", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Reason = XName.Get("Reason", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Details = XName.Get("Detail", XmlNames.SoapEnvelopeNamespace);
		private static readonly XName Text = XName.Get("Text", XmlNames.SoapEnvelopeNamespace);

		/// <summary>
		/// Builds a chain of codes in which each Subcode becomes the inner code of its parent.
		/// Recursion ends when no Subcode exists, because null input returns null.
		/// </summary>
		private static FaultCode ParseFaultCode(XElement code)
		{
			if (code == null)
				return null;

			var valueElement = code.RequireElement(Value);
			var subcode = code.Element(Subcode);
			var prefix = default(XmlNamespaceSpecifier);
			var localName = (string)valueElement;
			// A qualified value such as "env:Receiver" is split at the first colon, and the prefix
			// is resolved against the namespaces in scope on Value. If it resolves, the local name
			// becomes "Receiver". An unknown prefix, or a colon at position 0, keeps the full text
			// with no namespace.
			int index = localName.IndexOf(':');
			if (index > 0)
			{
				string defaultPrefix = localName.Substring(0, index);
				var ns = valueElement.GetNamespaceOfPrefix(defaultPrefix);
				if (!(ns is null))
				{
					prefix = new XmlNamespaceSpecifier(defaultPrefix, ns.NamespaceName);
					localName = localName.Substring(index + 1);
				}
			}

			return new FaultCode(prefix, localName, ParseFaultCode(subcode));
		}

		private static string ExtractText(XElement node)
		{
			if (node == null)
				return null;

			node = node.Element(Text);
			if (node == null)
				return null;

			return (string)node;
		}

		public static SoapFault TryExtract(XDocument message)
		{
			Verify.Argument.IsNotNull(message, nameof(message));

			// Each null-conditional step turns a missing level into null instead of an exception.
			var fault = message.Element(XmlNames.Envelope)?.Element(XmlNames.Body)?.Element(Fault);
			if (fault == null)
				return null;

			var code = ParseFaultCode(fault.Element(Code));
			var reason = ExtractText(fault.Element(Reason));
			// Only a Text child of Detail is read, so detail content under other element names
			// gives null.
			var details = ExtractText(fault.Element(Details));

			return new SoapFault(code, reason, details);
		}
	}
}
