/*
 * Immutable pairing of a navigation title with the relative URI it links to; neither value is
 * checked.
 */
namespace Dalledor.Http.Html
{
    public class NavigationEntry
    {
        public NavigationEntry(string title, string relativeUri)
        {
            Title = title;
            RelativeUri = relativeUri;
        }

        /// <summary>
        /// Navigation title.
        /// </summary>
        public string Title { get; }

        public string RelativeUri { get; }
    }
}
