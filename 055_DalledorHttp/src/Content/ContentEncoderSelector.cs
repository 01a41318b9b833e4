/*
 * Chooses the content coding for request and response bodies from a fixed set of encoders given at
 * construction. Exactly one encoder must report the default encoding. It is kept apart from the
 * others, which are indexed by their ContentEncoding name. SelectInputDecoder reads the
 * Content-Encoding header. SelectOutputEncoder reads Accept-Encoding, tries a small table of
 * common header strings first, and otherwise parses q-values and ranks them in SelectEncoder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Http.Content
{
    public class ContentEncoderSelector : IContentEncoderSelector
    {
        public ContentEncoderSelector(IEnumerable<IContentEncoder> contentEncoders)
        {
            Verify.Argument.IsNotNull(contentEncoders, nameof(contentEncoders));

            _contentEncoders = new Dictionary<string, IContentEncoder>();

            // Null entries in the sequence are skipped.
            foreach (var encoder in contentEncoders ?? Enumerable.Empty<IContentEncoder>())
            {
                if (encoder != null)
                {
                    var encoding = encoder.ContentEncoding;
                    if (encoding.IsDefaultEncoding())
                    {
                        if (DefaultContentEncoder != null)
                        {
                            throw new ArgumentException("Default encoder defined more than once.", nameof(contentEncoders));
                        }
                        DefaultContentEncoder = encoder;
                    }
                    else
                    {
                        // Dictionary.Add throws ArgumentException when two encoders share a name,
                        // and the default comparer matches names case-sensitively.
                        _contentEncoders.Add(encoding, encoder);
                    }
                }
            }

            // An empty sequence, or one holding only nulls, ends here, so DefaultContentEncoder is
            // never null after construction.
            if (DefaultContentEncoder == null)
            {
                throw new ArgumentException("Default encoder must be defined.", nameof(contentEncoders));
            }
        }

        public IContentEncoder DefaultContentEncoder { get; }

        /// <summary>
        /// Yields the default encoder first and then the others in dictionary order; the sequence
        /// is rebuilt on each enumeration.
        /// </summary>
        public IEnumerable<IContentEncoder> ContentEncoders
        {
            get
            {
                yield return DefaultContentEncoder;
                foreach (var contentEncoding in _contentEncoders.Values)
                {
                    yield return contentEncoding;
                }
            }
        }

        /// <summary>
        /// A missing or blank Content-Encoding header means the body is not coded, so it gets the
        /// default encoder. Otherwise the whole header text is the lookup key, so an unknown name,
        /// a different letter case or a list such as gzip, deflate yields null.
        /// </summary>
        public IContentEncoder SelectInputDecoder(IHttpListenerRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            var header = request.Headers.Get("Content-Encoding");
            if (string.IsNullOrWhiteSpace(header))
            {
                return DefaultContentEncoder;
            }
            IContentEncoder encoder;
            if (!_contentEncoders.TryGetValue(header, out encoder))
            {
                return null;
            }
            return encoder;
        }


        public IContentEncoder SelectOutputEncoder(IHttpListenerRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            var header = request.Headers.Get("Accept-Encoding");
            if (string.IsNullOrWhiteSpace(header))
            {
                return DefaultContentEncoder;
            }

            IEnumerable<string> encodings;
            // Exact matches for a few common header strings skip q-value parsing. For the value
            // gzip, deflate, the result is the registered gzip encoder, else the deflate encoder,
            // else the default.
            if (TypicalHeaderValues.TryGetValue(header, out encodings))
            {
                return SelectEncoder(encodings);
            }

            return SelectEncoder(QValue.Parse(header));
        }

        /// <summary>
        /// Walks the accepted codings from the highest q down, and ties keep header order because
        /// OrderByDescending is stable. An accepted named coding that is registered wins at once,
        /// and an accepted identity returns the default. Once an accepted * is seen, lower-ranked
        /// named codings are passed over.
        /// </summary>
        public IContentEncoder SelectEncoder(IEnumerable<QValue> acceptedEncodings)
        {
            // Identity stays allowed unless identity or * arrives with a q of zero.
            var hasIdentity = true;
            var hasWildcard = false;
            HashSet<string> rejectedEncodings = null;
            IContentEncoder encoding;

            if (acceptedEncodings != null && _contentEncoders.Count > 0)
            {
                foreach (var encoder in acceptedEncodings.OrderByDescending(value => value.Q))
                {
                    if (encoder.Q > 0.0)
                    {
                        if (encoder.Value == "identity")
                        {
                            return DefaultContentEncoder;
                        }
                        if (encoder.Value == "*")
                        {
                            hasWildcard = true;
                            continue;
                        }
                        if (hasWildcard)
                        {
                            continue;
                        }
                        if (_contentEncoders.TryGetValue((string)encoder, out encoding))
                        {
                            return encoding;
                        }
                        continue;
                    }
                    // A zero q on identity or * forbids the uncoded default; other names with a
                    // zero q go into the rejected set.
                    if (encoder.Value == "identity" || encoder.Value == "*")
                    {
                        hasIdentity = false;
                        continue;
                    }
                    if (rejectedEncodings == null)
                    {
                        rejectedEncodings = new HashSet<string>();
                    }
                    rejectedEncodings.Add((string)encoder);
                }
            }

            // Example: identity;q=0, *, gzip;q=0 sets the wildcard, forbids identity and rejects
            // gzip, so the first registered encoder other than gzip is returned, or null if there
            // is none. If identity is forbidden and no * was accepted, the result is null. With no
            // encoders besides the default, the loop never runs and the default is returned.
            if (!hasIdentity)
            {
                if (hasWildcard)
                {
                    if (rejectedEncodings != null)
                    {
                        foreach (var encoder in _contentEncoders.Values)
                        {
                            if (!rejectedEncodings.Contains(encoder.ContentEncoding))
                            {
                                return encoder;
                            }
                        }
                        return null;
                    }
                    return _contentEncoders.Values.FirstOrDefault();
                }
                return null;
            }
            return DefaultContentEncoder;
        }

        /// <summary>
        /// Handles the pre-split typical values. The first listed name that is identity, * or a
        /// registered encoding decides the result; otherwise the default is used, so this never
        /// returns null.
        /// </summary>
        public IContentEncoder SelectEncoder(IEnumerable<string> acceptedEncodings)
        {
            if (acceptedEncodings != null && _contentEncoders.Count > 0)
            {
                foreach (var encoder in acceptedEncodings)
                {
                    if (encoder == "identity" || encoder == "*")
                    {
                        return DefaultContentEncoder;
                    }
                    IContentEncoder contentEncoding;
                    if (_contentEncoders.TryGetValue(encoder, out contentEncoding))
                    {
                        return contentEncoding;
                    }
                }
            }
            return DefaultContentEncoder;
        }

        private readonly Dictionary<string, IContentEncoder> _contentEncoders;

        /// <summary>
        /// Keys are compared exactly, so a value that differs only in spacing or case goes through
        /// full q-value parsing.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, IEnumerable<string>> TypicalHeaderValues = new Dictionary<string, IEnumerable<string>>
        {
            { "gzip, deflate", new[] { "gzip", "deflate" } },
            { "gzip", new[] { "gzip" } },
            { "deflate", new[] { "deflate" } },
        };
    }
}
