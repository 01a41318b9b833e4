/*
 * Matches a URI when its absolute path equals the given path exactly. The comparison is ordinal
 * and case-sensitive, and the query and host are ignored. AggregateHttpRequestHandler uses
 * AbsolutePath as its exact-route key.
 */
using System;

namespace Dalledor.Http {
    public class ExactAbsolutePathUriMatcher : IUriMatcher {
        public ExactAbsolutePathUriMatcher(string absolutePath) {
            Verify.Argument.IsNotNull(absolutePath, nameof(absolutePath));

            AbsolutePath = absolutePath;
        }

        public string AbsolutePath {
            get;
        }

        public bool Matches(Uri uri) {
            Verify.Argument.IsNotNull(uri, nameof(uri));

            return (uri.AbsolutePath == AbsolutePath);
        }

        public override string ToString() {
            return AbsolutePath;
        }
    }
}
