/*
 * Expands processor directives embedded in HTML comments. It scans the text for comment markers,
 * copies the plain text between them unchanged, and replaces each marker with whatever the
 * caller's callback returns for the parsed directive name and parameter. Output is built lazily.
 * If nothing matches, the very same input string is returned without copying.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Dalledor.Http.Html
{
    public static class HtmlProcessor
    {
        /// <summary>
        /// Matches a comment of the form `&lt;!-- #name parameter --&gt;`. Whitespace is required
        /// after the opening and before the closing marker. The name is zero or more word
        /// characters. The parameter is made of word characters, dots, hyphens, slashes,
        /// backslashes and '#'.
        /// </summary>
        private static Regex ProcessorTagRegex { get; } = new Regex(@"\<\!\-\-\s+\#(\w*)\s*([\w\.\-\\\/\#]+)\s+\-\-\>",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static string Process(string htmlText, Func<HtmlProcessorDirective, string> directiveProcessor)
        {
            Verify.Argument.IsNotNull(htmlText, nameof(htmlText));
            Verify.Argument.IsNotNull(directiveProcessor, nameof(directiveProcessor));

            var directiveMatches = ProcessorTagRegex.Match(htmlText);

            StringBuilder resBuilder = null;

            var curSegStartIndex = 0;
            // For example, "a<!-- #include x.html -->b" yields directive "include" and parameter
            // "x.html". The output is "a", then the callback's result, then "b".
            while (directiveMatches.Success)
            {
                var curPlainTextLen = directiveMatches.Index - curSegStartIndex;
                if (curPlainTextLen > 0)
                {
                    if (resBuilder == null)
                    {
                        resBuilder = new StringBuilder(htmlText.Length);
                    }

                    resBuilder.Append(htmlText, curSegStartIndex, curPlainTextLen);
                }

                // Advancing past the whole match means the directive's own text never reaches the
                // output.
                curSegStartIndex = directiveMatches.Index + directiveMatches.Length;

                // A directive at index 0 has no preceding plain text, so the builder must also be
                // created here.
                if (resBuilder == null)
                {
                    resBuilder = new StringBuilder(htmlText.Length);
                }

                resBuilder.Append(directiveProcessor(
                    new HtmlProcessorDirective(
                        directiveMatches.Groups[1].Value.Trim(),
                        directiveMatches.Groups[2].Value.Trim())));

                directiveMatches = directiveMatches.NextMatch();
            }

            // A null builder means no directive matched anywhere.
            if (resBuilder == null)
            {
                return htmlText;
            }

            var lastPlainTextLen = htmlText.Length - curSegStartIndex;
            if (lastPlainTextLen > 0)
            {
                resBuilder.Append(htmlText, curSegStartIndex, lastPlainTextLen);
            }

            return resBuilder.ToString();
        }
    }
}
