/*
 * Indentation settings for HtmlWriter: the starting depth, which may not be negative, and the text
 * repeated once per level.
 */
namespace Dalledor.Http.Html
{
    public class HtmlWriterOptions
    {
        public static HtmlWriterOptions Default { get; } = new HtmlWriterOptions(0, "    ");

        public HtmlWriterOptions(int initialIndent = 0, string indentChars = "    ")
        {
            Verify.Argument.IsNotNegative(initialIndent, nameof(initialIndent));

            InitialIndent = initialIndent;
            IndentChars = indentChars;
        }

        public int InitialIndent { get; }
        public string IndentChars { get; }
    }
}
