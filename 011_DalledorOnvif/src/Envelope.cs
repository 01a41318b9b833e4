/*
 * Helpers for the SOAP envelope around requests and responses. WrapRequest builds a document with
 * an XML declaration and puts the payload inside Envelope/Body. GetOrCreateHeader finds or inserts
 * the Header that credentials are written into, while GetHeader and GetBody only look up existing
 * parts.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    internal static class Envelope
    {
        public static XElement GetOrCreateHeader(XDocument message)
        {
            Verify.Argument.IsNotNull(message, nameof(message));

            var envelope = message.RequireElement(XmlNames.Envelope);

            var header = envelope.Element(XmlNames.Header);
            if (header == null)
            {
                header = new XElement(XmlNames.Header);
                // AddFirst puts the new Header before Body, the order a SOAP envelope requires.
                envelope.AddFirst(header);
            }

            return header;
        }

        public static XDocument WrapRequest(XElement element)
        {
            // Declares the prefix e for the SOAP 1.2 envelope namespace, so serialized elements in
            // that namespace can be written with it.
            var envelope = new XElement(XmlNames.Envelope,
                new XAttribute(XNamespace.Xmlns + "e", "http://www.w3.org/2003/05/soap-envelope"),
                new XElement(XmlNames.Body, element));

            return new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                envelope);
        }

        public static XElement GetHeader(XDocument message)
        {
            Verify.Argument.IsNotNull(message, nameof(message));

            var envelope = message.RequireElement(XmlNames.Envelope);
            return envelope.RequireElement(XmlNames.Header);
        }

        public static XElement GetBody(this XDocument message)
        {
            Verify.Argument.IsNotNull(message, nameof(message));

            var envelope = message.RequireElement(XmlNames.Envelope);
            return envelope.RequireElement(XmlNames.Body);
        }
    }
}
