/*
 * Convenience layer over HtmlWriter that writes a start tag with attributes taken from a
 * dictionary, turning each value into text. It can also write a whole element (start, optional
 * content, end) in one call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Http.Html
{
    public static class HtmlWriterExtensions
    {
        /// <summary>
        /// Null becomes "", and strings are kept as they are, which must be checked before
        /// IEnumerable. Other sequences are formatted item by item and joined with spaces, so new[]
        /// {"btn", "primary"} becomes "btn primary" and nested lists flatten. Any other value uses
        /// ToString.
        /// </summary>
        private static string FormatAttributeValue(object value)
        {
            if (value == null) return string.Empty;
            var str = value as string; if (str != null) return str;

            var seq = value as IEnumerable;
            if (seq == null) return value.ToString();

            return string.Join(" ", seq.Cast<object>().Select(FormatAttributeValue));
        }

        private static void WriteStartElementCore(HtmlWriter writer, string elementName, IReadOnlyDictionary<string, object> attributes)
        {
            writer.WriteStartElement(elementName);
            // Null attributes leave a bare start tag that is still open for more attributes.
            if (attributes == null)
                return;

            // Attributes are written in the dictionary's enumeration order.
            foreach (var attribute in attributes)
                writer.WriteAttribute(attribute.Key, FormatAttributeValue(attribute.Value));
        }

        public static void WriteElement(this HtmlWriter writer, string elementName, IReadOnlyDictionary<string, object> attributes = null, string content = null, HtmlEndElementStyle endElementStyle = HtmlEndElementStyle.Default)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNeitherNullNorWhitespace(elementName, nameof(elementName));

            WriteStartElementCore(writer, elementName, attributes);
            // Null or empty content writes nothing, so an element like br can still close as "
            // />".
            if (!string.IsNullOrEmpty(content))
                writer.WriteContent(content);
            writer.WriteEndElement(endElementStyle);
        }

        public static void WriteStartElement(this HtmlWriter writer, string elementName, IReadOnlyDictionary<string, object> attributes)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNeitherNullNorWhitespace(elementName, nameof(elementName));

            WriteStartElementCore(writer, elementName, attributes);
        }
    }
}
