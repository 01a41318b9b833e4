/*
 * Writes indented HTML to a TextWriter from calls for start tags, attributes, content and end
 * tags, keeping the open elements on a stack. A start tag stays open after its name so that
 * attributes can follow; the next content, child or end call closes it with '>'. Each start tag
 * goes on a new line indented by depth, and an end tag gets its own line only when the element had
 * child elements. Disposing closes any elements still open.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dalledor.Http.Html
{
    public class HtmlWriter : IDisposable
    {
        /// <summary>
        /// Names of open elements, innermost on top; WriteEndElement pops the name it closes.
        /// </summary>
        private readonly Stack<string> _elements;
        /// <summary>
        /// True while the current start tag still lacks its '&gt;'; WriteAttribute requires it.
        /// </summary>
        private bool _isAtElementStart;
        /// <summary>
        /// Cleared by each start tag and set by each end tag, so when the parent closes it tells
        /// whether a child was closed inside it.
        /// </summary>
        private bool _hasNestedElements;

        /// <summary>
        /// Matching is case-sensitive: "BR" gets Full. meta and link get only '&gt;' with no end
        /// tag, while br, hr and img close as " /&gt;" when empty.
        /// </summary>
        private static HtmlEndElementStyle GetEndStyle(string element)
        {
            switch (element)
            {
                case "meta":
                case "link":
                    return HtmlEndElementStyle.None;
                case "br":
                case "hr":
                case "img":
                    return HtmlEndElementStyle.PartialIfNoContent;
                default:
                    return HtmlEndElementStyle.Full;
            }
        }

        public HtmlWriter(TextWriter textWriter, HtmlWriterOptions options)
        {
            Verify.Argument.IsNotNull(textWriter, nameof(textWriter));
            Verify.Argument.IsNotNull(options, nameof(options));

            TextWriter = textWriter;
            Options = options;
            // Indent is raised before each start tag is written. With initial 0 and the default
            // indent text, a top-level tag therefore gets four spaces and its children eight.
            Indent = options.InitialIndent;

            _elements = new Stack<string>();
        }

        public HtmlWriter(TextWriter textWriter)
            : this(textWriter, HtmlWriterOptions.Default)
        {
        }

        ~HtmlWriter()
        {
            Dispose(false);
        }

        private TextWriter TextWriter { get; }
        private HtmlWriterOptions Options { get; }
        private int Indent { get; set; }

        private void EnsureStartElementIsComplete()
        {
            if (!_isAtElementStart)
                return;

            TextWriter.Write(">");
            _isAtElementStart = false;
        }

        private void WriteIndent()
        {
            // Null or empty indent text turns indentation off, while the line breaks remain.
            if (string.IsNullOrEmpty(Options.IndentChars))
                return;

            for (var i = 0; i < Indent; i++)
                TextWriter.Write(Options.IndentChars);
        }
        private void WriteNewLine()
            => TextWriter.WriteLine();

        public void WriteContent(string content)
        {
            Verify.Argument.IsNotNull(content, nameof(content));
            Verify.State.IsNotDisposed(this, IsDisposed);
            
            EnsureStartElementIsComplete();
            // Content is written exactly as given; no characters are escaped.
            TextWriter.Write(content);
        }
        public void WriteAttribute(string attributeName, string attributeValue)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(attributeName, nameof(attributeName));
            // Attributes are valid only between WriteStartElement and the first content, child or
            // end call.
            Verify.State.IsTrue(_isAtElementStart, "Must write attributes at the element start.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            TextWriter.Write(" ");
            TextWriter.Write(attributeName);
            TextWriter.Write("=\"");
            // Null or empty values produce name="".
            if (!string.IsNullOrEmpty(attributeValue))
                TextWriter.Write(attributeValue);
            TextWriter.Write("\"");
        }

        public void WriteStartElement(string elementName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(elementName, nameof(elementName));
            Verify.State.IsNotDisposed(this, IsDisposed);

            EnsureStartElementIsComplete();

            elementName = elementName.Trim();
            Indent++;

            // Every start tag, the first included, is preceded by a line break, so the output
            // opens with one.
            WriteNewLine();
            WriteIndent();
            TextWriter.Write("<");
            TextWriter.Write(elementName);

            _elements.Push(elementName);
            _isAtElementStart = true;
            _hasNestedElements = false;
        }
        public void WriteEndElement(HtmlEndElementStyle style = HtmlEndElementStyle.Default)
        {
            // Throws when no element is open.
            Verify.State.IsTrue(_elements.Count > 0, "No element was started.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            var elementName = _elements.Pop();
            if (style == HtmlEndElementStyle.Default)
                style = GetEndStyle(elementName);

            // An element with no content or children closes as " />"; once content is written,
            // a Full or PartialIfNoContent style adds an end tag.
            if (_isAtElementStart && style == HtmlEndElementStyle.PartialIfNoContent)
            {
                TextWriter.Write(" />");
                style = HtmlEndElementStyle.None;
            }
            else
            {
                // For style None, this writes just the '>', giving for example <meta charset="x">
                // with no end tag.
                EnsureStartElementIsComplete();
                // Elements holding only text close on the same line, as in <p>text</p>.
                if (_hasNestedElements)
                {
                    WriteNewLine();
                    WriteIndent();
                }
            }

            if (style == HtmlEndElementStyle.Full || style == HtmlEndElementStyle.PartialIfNoContent)
            {
                TextWriter.Write("</");
                TextWriter.Write(elementName);
                TextWriter.Write(">");
            }

            _isAtElementStart = false;
            // The parent is now past its start tag, and its end tag will go on its own line.
            _hasNestedElements = true;
            Indent--;
        }

        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Dispose(true) closes the remaining elements innermost first, each with its default
        /// style; the finalizer path writes nothing. The TextWriter itself is never disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                while (_elements.Count > 0)
                    WriteEndElement(HtmlEndElementStyle.Default);
            }
        }
        public void Dispose()
        {
            if (IsDisposed)
                return;

            // Runs before IsDisposed is set, because WriteEndElement fails once the writer reports
            // disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
            IsDisposed = true;
        }
    }
}
