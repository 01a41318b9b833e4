using System;
using System.Web;

namespace Dalledor.Http.Content
{
    /// <summary>
    /// Media type of a content, such as "application/json". The default value holds no type and is
    /// not valid.
    /// </summary>
    public struct MimeType : IEquatable<MimeType>
    {
        public static class Application
        {
            public static readonly MimeType Json = new MimeType("application/json");
            public static readonly MimeType Xml = new MimeType("application/xml");
            public static readonly MimeType OctetStream = new MimeType("application/octet-stream");
        }

        private readonly string _value;

        public MimeType(string value)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(value, nameof(value));

            _value = value.Trim();
        }

        public bool IsValid => _value != null;

        /// <summary>
        /// Takes the type from the extension of a file or resource name, such as "site.css";
        /// an unknown extension gives "application/octet-stream".
        /// </summary>
        public static MimeType FromResourceName(string resourceName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            return new MimeType(MimeMapping.GetMimeMapping(resourceName));
        }

        public static implicit operator string(MimeType mimeType) => mimeType._value;

        public bool Equals(MimeType other) => string.Equals(_value, other._value, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is MimeType other && Equals(other);

        public override int GetHashCode() => _value == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_value);

        public override string ToString() => _value ?? string.Empty;
    }
}
