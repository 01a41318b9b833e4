/*
 * Immutable holder for one script URI, which is not checked.
 */
namespace Dalledor.Http.Html
{
    public class ScriptEntry
    {
        public ScriptEntry(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}
