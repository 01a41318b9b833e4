using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Base for configurations that share a token attribute together with Name and UseCount
    /// elements.
    /// </summary>
    public abstract class ConfigurationEntity
    {
        /// <summary>
        /// Throws if any part is missing; the token is an unqualified attribute while Name and
        /// UseCount are in the schema namespace.
        /// </summary>
        protected static void ParseBase(XElement configuration, out string token, out string name, out int useCount)
        {
            token = (string)configuration.RequireAttribute(Schema.Token);
            name = (string)configuration.RequireElement(Schema.Name);
            useCount = (int)configuration.RequireElement(Schema.UseCount);
        }

        protected ConfigurationEntity(string token, string name, int useCount)
        {
            Token = token;
            Name = name;
            UseCount = useCount;
        }

        /// <summary>
        /// Unique identifier of the configuration.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// User readable name.
        /// Biscardinality and length constraints must match the type defined in the XML schema.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Number of internal references currently using this configuration.
        /// </summary>
        public int UseCount { get; }

        /// <summary>
        /// Returns the readable name, so a configuration shows its Name when displayed or listed.
        /// </summary>
        public override string ToString() => Name;

        private static class Schema
        {
            /// <summary>
            /// Unqualified on purpose: the token attribute carries no namespace in the schema.
            /// </summary>
            public static readonly XName Token = XName.Get("token");
            public static readonly XName Name = XName.Get("Name", namespaceName: "http://www.onvif.org/ver10/schema");
            public static readonly XName UseCount = XName.Get("UseCount", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
