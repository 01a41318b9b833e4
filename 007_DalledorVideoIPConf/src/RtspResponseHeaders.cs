/*
 * Read-only lookup of response header values by name. Lookups follow the comparer of the given
 * dictionary, which ignores case when ResponseParser built it.
 */
using System.Collections.Generic;

namespace Dalledor.Video.IPConf
{
    class RtspResponseHeaders
    {
        private readonly Dictionary<string, List<string>> _headers;

        public RtspResponseHeaders(Dictionary<string, List<string>> headers)
        {
            _headers = headers;
        }

        public IReadOnlyList<string> this[string name]
        {
            // Returns every value received for the name, in arrival order, or null when the name
            // is absent.
            get => _headers.TryGetValue(name, out var list) ? list : null;
        }
    }
}
