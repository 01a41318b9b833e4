/*
 * Renders text templates containing `<%= Name %>` placeholders. The constructor tokenizes the
 * template once into an ordered array of literal-text parts and variable parts. Each Compose call
 * then streams those parts to the output, resolving variables against the supplied context at that
 * moment. The same template can therefore be reused for many requests with different contexts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Dalledor.Http.Html
{
    public class HtmlTemplate
    {
        /// <summary>
        /// Builds the placeholder that Tokenize recognizes. For example, "Title" becomes "&lt;%=
        /// Title %&gt;".
        /// </summary>
        public static string Variable(string variableName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(variableName, nameof(variableName));
            return $"<%= {variableName} %>";
        }

        private static TemplatePart[] Tokenize(string template)
        {
            var res = new List<TemplatePart>();

            // A variable name is word characters and dots, with optional whitespace inside the
            // markers. Text that does not match stays literal.
            var regex = new Regex(@"\<\%\=\s*([\w\.]+)\s*\%\>", RegexOptions.CultureInvariant);
            var lastTextEndPosition = 0;

            for (var match = regex.Match(template); match.Success; match = match.NextMatch())
            {
                // For "a<%= X %>b" the parts are PlainText "a", TemplateVariable "X" and PlainText
                // "b". Empty literal runs between adjacent placeholders are not stored.
                var unchangedChunkLength = match.Index - lastTextEndPosition;
                if (unchangedChunkLength > 0)
                {
                    res.Add(new PlainText(template.Substring(lastTextEndPosition, unchangedChunkLength)));
                }

                var varStartPosition = match.Index;
                var varLength = @match.Length;

                var variable = new TemplateVariable(@match.Groups[1].Value.Trim());
                res.Add(variable);

                lastTextEndPosition = varStartPosition + varLength;
            }

            var resTextLength = template.Length - lastTextEndPosition;
            if (resTextLength > 0)
            {
                res.Add(new PlainText(template.Substring(lastTextEndPosition, resTextLength)));
            }

            return res.ToArray();
        }

        public HtmlTemplate(string template)
        {
            Verify.Argument.IsNotNull(template, nameof(template));
            _parts = Tokenize(template);
        }

        public void Compose(Stream outputStream, IHtmlComposeContext context)
        {
            Verify.Argument.IsNotNull(outputStream, nameof(outputStream));
            Verify.Argument.IsNotNull(context, nameof(context));

            // The writer is created with leaveOpen true, so disposing it flushes the UTF-8 output
            // without closing the caller's stream.
            using (var writer = new StreamWriter(outputStream, Encoding.UTF8, 1024, true))
            {
                foreach (var part in _parts)
                {
                    part.Write(writer, context);
                }
            }
        }

        private readonly TemplatePart[] _parts;

        
        private abstract class TemplatePart
        {
            public abstract void Write(TextWriter writer, IHtmlComposeContext context);
        }

        private sealed class PlainText : TemplatePart
        {
            public PlainText(string text)
            {
                Text = text;
            }

            public string Text { get; }

            public override void Write(TextWriter writer, IHtmlComposeContext context)
            {
                writer.Write(Text);
            }
        }

        private sealed class TemplateVariable : TemplatePart
        {
            public TemplateVariable(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>
            /// An id the context cannot resolve, or one that resolves to null or empty, writes
            /// nothing. Content is written as is, with no HTML encoding.
            /// </summary>
            public override void Write(TextWriter writer, IHtmlComposeContext context)
            {
                string content;
                if (context.TryGetContent(Name, out content) && !string.IsNullOrEmpty(content))
                {
                    writer.Write(content);
                }
            }
        }        
    }
}
