/*
 * Immutable set of Cache-Control settings. SetCacheControl leaves out a directive when scope or
 * max-age is null or a flag is false. DisableCache is one shared instance that sets only no-cache.
 */
using System;

namespace Dalledor.Http {
    public class CacheControl {
        public static CacheControl DisableCache { get; } = new CacheControl(noCache: true);

        public CacheControl(
            CacheScope? scope = null,
            TimeSpan? maxAge = null,
            bool noCache = false,
            bool noStore = false
        ) {
            Scope   = scope;
            MaxAge  = maxAge;
            NoCache = noCache;
            NoStore = noStore;
        }

        public CacheScope? Scope {
            get;
        }

        public TimeSpan? MaxAge {
            get;
        }

        public bool NoCache {
            get;
        }

        public bool NoStore {
            get;
        }
    }
}
