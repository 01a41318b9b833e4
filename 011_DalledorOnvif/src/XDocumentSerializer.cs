/*
 * Implements IDataSerializer for XDocument. Loading is a plain XDocument.Load, and saving goes
 * through an XmlWriter with either the shared defaults or settings supplied by the caller. The
 * defaults write UTF-8 without a byte-order mark, unindented, with an XML declaration, and leave
 * the stream open for the caller.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class XDocumentSerializer : IDataSerializer<XDocument>
	{
		public static XDocumentSerializer Default { get; } = new XDocumentSerializer();

		private static readonly UTF8Encoding UTF8NoBOM = new UTF8Encoding(false);
		private static readonly XmlWriterSettings DefaultXmlWriterSettings = new XmlWriterSettings()
		{
			CloseOutput = false,
			Encoding = UTF8NoBOM,
			Indent = false,
			NewLineHandling = NewLineHandling.None,
			NewLineOnAttributes = false,
			OmitXmlDeclaration = false
		};

		private XDocumentSerializer()
		{
			XmlWriterSettings = DefaultXmlWriterSettings;
		}

		public XDocumentSerializer(XmlWriterSettings xmlWriterSerrings)
		{
			Verify.Argument.IsNotNull(xmlWriterSerrings, nameof(xmlWriterSerrings));

			XmlWriterSettings = xmlWriterSerrings;
		}

		private XmlWriterSettings XmlWriterSettings { get; }

		public XDocument Deserialize(Stream stream)
		{
			// LoadOptions.None keeps neither insignificant whitespace nor line information.
			return XDocument.Load(stream, LoadOptions.None);
		}

		public void Serialize(XDocument document, Stream stream)
		{
			Verify.Argument.IsNotNull(document, nameof(document));
			Verify.Argument.IsNotNull(stream, nameof(stream));

			// Disposing the writer flushes it, and CloseOutput in the chosen settings decides
			// whether the stream is closed too.
			using (var xmlWriter = XmlWriter.Create(stream, XmlWriterSettings))
				document.Save(xmlWriter);
		}
	}
}
