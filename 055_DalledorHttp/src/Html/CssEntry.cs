/*
 * Holds a single URI string that is fixed at construction.
 */
namespace Dalledor.Http.Html
{
    public class CssEntry
    {
        public CssEntry(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}
