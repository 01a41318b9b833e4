/*
 * Parses an audio source configuration element into an immutable object. The common token, name
 * and use count come from ConfigurationEntity.ParseBase, and the required SourceToken child is
 * read as text. A null element returns null, and the NotNullIfNotNull attribute reports this to
 * nullability analysis.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class AudioSourceConfiguration : ConfigurationEntity
    {
        [return: NotNullIfNotNull("configuration")]
        internal static AudioSourceConfiguration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            ParseBase(configuration, out var token, out var name, out var useCount);

            // An empty SourceToken element yields an empty string through the string cast, not
            // null.
            var sourceTokenElement = configuration.RequireElement(Schema.SourceToken);

            return new AudioSourceConfiguration(
                token: token,
                name: name,
                useCount: useCount,
                sourceToken: (string)sourceTokenElement);
        }

        public AudioSourceConfiguration(string token, string name, int useCount, string sourceToken)
            : base(token, name, useCount)
        {
            SourceToken = sourceToken;
        }

        public string SourceToken { get; }

        private static class Schema
        {
            public static readonly XName SourceToken = XName.Get("SourceToken", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
