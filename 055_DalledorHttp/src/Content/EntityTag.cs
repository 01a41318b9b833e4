/*
 * Builds and compares HTTP entity tags. Wrap quotes a raw tag and can add the W/ weak prefix.
 * Match tests a request's If-None-Match value against a raw, unquoted content tag.
 */
using System;

namespace Dalledor.Http.Content
{
    public static class EntityTag
    {
        public const string RequestHeader = "If-None-Match";
        public const string ResponseHeader = "ETag";

        public static string Wrap(string contentEntityTag, bool weak = false)
        {
            Verify.Argument.IsNotNull(contentEntityTag, nameof(contentEntityTag));
            return (weak ? "W/\"" : "\"") + contentEntityTag + "\"";
        }

        /// <summary>
        /// Two null or empty tags match; if only one of them is empty, they do not match.
        /// </summary>
        public static bool Match(string requestEntityTag, string contentEntityTag)
        {
            if (string.IsNullOrEmpty(requestEntityTag))
            {
                return string.IsNullOrEmpty(contentEntityTag);
            }
            if (string.IsNullOrEmpty(contentEntityTag))
            {
                return false;
            }
            // The request value may be longer than the content tag by at most four characters,
            // which is room for the W/ prefix and two quotes. For example, content abc of length 3
            // allows request lengths from 3 to 7.
            if (requestEntityTag.Length - contentEntityTag.Length > 4 || requestEntityTag.Length < contentEntityTag.Length)
            {
                return false;
            }

            var index = requestEntityTag.IndexOf(contentEntityTag, 0, StringComparison.Ordinal);
            if (index == -1)
            {
                return false;
            }

            // The first position of the content tag inside the request value picks the form: 0 for
            // a bare tag, 1 for a quoted tag and 3 for a weak quoted tag.
            switch (index)
            {
                case 0: // string
                    if (contentEntityTag.Length != requestEntityTag.Length)
                    {
                        return false;
                    }
                    break;
                case 1: // "string"
                    if (contentEntityTag.Length != requestEntityTag.Length - 2) //{"}
                    {
                        return false;
                    }
                    if (!requestEntityTag.StartsWith("\"") || !requestEntityTag.EndsWith("\""))
                    {
                        return false;
                    }
                    break;
                // Example: W/"abc" has length 7 and contains abc at index 3, and 7 minus 4 equals
                // 3, so it matches content abc.
                case 3: //W/"string"
                    if (contentEntityTag.Length != requestEntityTag.Length - 4) //{W/"}
                    {
                        return false;
                    }
                    if (!requestEntityTag.StartsWith("W/\"") || !requestEntityTag.EndsWith("\""))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }
    }
}
