/*
 * Serializes an XDocument to bytes or to a stream as UTF-8 without a byte-order mark, unindented,
 * with the XML declaration kept and the stream left open.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal static class XmlHelper
	{
		private static readonly UTF8Encoding UTF8NoBOM = new UTF8Encoding(false);
		private static readonly XmlWriterSettings SerializationSettings = new XmlWriterSettings()
		{
			CloseOutput = false,
			Encoding = UTF8NoBOM,
			Indent = false,
			NewLineHandling = NewLineHandling.None,
			NewLineOnAttributes = false,
			OmitXmlDeclaration = false
		};

		public static ArraySegment<byte> Serialize(XDocument document)
		{
			using (var ms = new MemoryStream(4096))
			{
				Serialize(document, ms);
				// ToArray copies only the bytes written, so the segment covers the whole array
				// even though the stream began with 4096 bytes of capacity.
				return new ArraySegment<byte>(ms.ToArray());
			}
		}

		public static void Serialize(this XDocument document, Stream stream)
		{
			using (var xmlWriter = XmlWriter.Create(stream, SerializationSettings))
				document.Save(xmlWriter);
		}
	}
}
