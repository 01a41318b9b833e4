/*
 * An immutable directive name and parameter pair parsed from HTML. For example, ToString of
 * ("include", "x.html") gives "include x.html".
 */
namespace Dalledor.Http.Html
{
    public class HtmlProcessorDirective 
    {
        public HtmlProcessorDirective(string directive, string parameter)
        {
            Directive = directive;
            Parameter = parameter;
        }

        public string Directive { get; }

        public string Parameter { get; }

        public override string ToString()
        {
            return Directive + " " + Parameter;
        }
    }
}
