/*
 * Resolves named content ids to strings through a chain of contexts. Each context keeps its own
 * table of overrides, and any id it lacks is passed to an optional parent. An override is either a
 * fixed string or a delegate that is called again on every lookup, so dynamic values reflect state
 * at compose time. Reset removes only the local entry. After a reset the parent's value, if there
 * is one, becomes visible again instead of the id disappearing. Derived classes extend the lookup
 * by overriding the virtual TryGetContent.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Http.Html
{
    public class HtmlComposeContext : IHtmlComposeContext
    {
        private readonly IHtmlComposeContext _parent;
        private readonly Dictionary<string, ContentProvider> _providers;

        public HtmlComposeContext(IHtmlComposeContext parent = null)
        {
            _parent = parent;
            _providers = new Dictionary<string, ContentProvider>();
        }

        /// <summary>
        /// Removing an id that was never overridden is a no-op, because Dictionary.Remove just
        /// returns false.
        /// </summary>
        public void Reset(string contentId)
        {
            _providers.Remove(contentId);
        }

        public void Override(string contentId, string content)
        {
            // A later Override for the same id replaces the earlier one, whether it was static or
            // dynamic.
            _providers[contentId] = new StaticContentProvider(content);
        }

        public void Override(string contentId, Func<string> content)
        {
            _providers[contentId] = new DynamicContentProvider(content);
        }

        /// <summary>
        /// Lookup order is the local overrides first, then the parent chain. Content is null
        /// whenever the result is false.
        /// </summary>
        public virtual bool TryGetContent(string contentId, out string content)
        {
            ContentProvider provider;
            if (_providers.TryGetValue(contentId, out provider))
            {
                // Dynamic providers run their delegate here, so the same id can yield different
                // text on each call.
                content = provider.GetContent();
                return true;
            }

            if (_parent != null && _parent.TryGetContent(contentId, out content))
            {
                return true;
            }

            content = null;
            return false;
        }

        private abstract class ContentProvider
        {
            public abstract string GetContent();
        }

        private sealed class StaticContentProvider : ContentProvider
        {
            public StaticContentProvider(string content)
            {
                Content = content;
            }

            public string Content { get; }

            public override string GetContent()
            {
                return Content;
            }
        }

        private sealed class DynamicContentProvider : ContentProvider
        {
            private readonly Func<string> _getContent;

            public DynamicContentProvider(Func<string> getContent)
            {
                _getContent = getContent;
            }

            public override string GetContent()
            {
                return _getContent();
            }
        }
    }
}
