/*
 * Merges several locales that share one id, answering each content lookup from the first added
 * locale that holds the content id. AddLocale accepts only locales whose Id equals this one,
 * ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Http.Content
{
    public class CompositeLocale : ILocale
    {
        public CompositeLocale(string id)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(id, nameof(id));

            Id = id;
            _locales = new List<ILocale>();
        }

        public string Id { get; }

        public void AddLocale(ILocale locale)
        {
            Verify.Argument.IsNotNull(locale, nameof(locale));
            Verify.Argument.IsTrue(string.Equals(locale.Id, Id, StringComparison.OrdinalIgnoreCase), nameof(locale), "Locales id's do not match.");
            _locales.Add(locale);
        }

        public bool TryGetContent(string contentId, out string content)
        {
            // Locales are asked in the order they were added, so an earlier locale wins over a
            // later one that has the same content id.
            foreach (var locale in _locales)
            {
                if (locale.TryGetContent(contentId, out content))
                {
                    return true;
                }
            }
            content = null;
            return false;
        }

        private readonly List<ILocale> _locales;
    }
}
