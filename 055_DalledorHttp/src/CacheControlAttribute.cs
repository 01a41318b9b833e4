/*
 * Lets a class or method declare its Cache-Control settings, with at most one attribute per
 * target, inherited by derived classes. It stores the same four values as CacheControl.
 */
using System;

namespace Dalledor.Http {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class CacheControlAttribute : Attribute {
        public CacheControlAttribute(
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

        /// <summary>
        /// Builds a new CacheControl on every call from the four stored values.
        /// </summary>
        public CacheControl GetCacheControl() {
            return new CacheControl(Scope, MaxAge, NoCache, NoStore);
        }
    }
}
