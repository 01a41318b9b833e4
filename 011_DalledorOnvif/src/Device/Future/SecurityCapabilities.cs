/*
 * Immutable set of security capability values, set once by the constructor: fourteen boolean
 * flags, one nullable string of EAP methods and three integer limits. The constructor parameters
 * follow the order the properties are declared in, so callers must pass them in exactly that
 * order. Because every flag has the same type, two swapped arguments still compile.
 */
namespace Dalledor.Onvif.Device.Future
{
    public class SecurityCapabilities
    {
        public bool TLS10 { get; }
        public bool TLS11 { get; }
        public bool TLS12 { get; }
        public bool OnboardKeyGeneration { get; }
        public bool AccessPolicyConfig { get; }
        public bool DefaultAccessPolicy { get; }
        public bool Dot1X { get; }
        public bool RemoteUserHandling { get; }
        /// <summary>
        /// The value comes from an attribute named X.509Token. The property name drops the dot
        /// because a C# identifier cannot contain one.
        /// </summary>
        public bool X509Token { get; }
        public bool SAMLToken { get; }
        public bool KerberosToken { get; }
        public bool UsernameToken { get; }
        public bool HttpDigest { get; }
        public bool RELToken { get; }
        /// <summary>
        /// This is null when the response has no such attribute. Otherwise it keeps the raw
        /// attribute text without splitting it.
        /// </summary>
        public string? SupportedEAPMethods { get; }
        public int MaxUsers { get; }
        public int MaxUserNameLength { get; }
        public int MaxPasswordLength { get; }

        public SecurityCapabilities(bool tls10, bool tls11, bool tls12, bool onboardKeyGeneration, bool accessPolicyConfig, bool defaultAccessPolicy, bool dot1X, bool remoteUserHandling,
            bool x509Token, bool samlToken, bool kerberosToken, bool usernameToken, bool httpDigest, bool relToken, string? supportedEAPMethods,
            int maxUsers, int maxUserNameLength, int maxPasswordLength)
        {
            TLS10 = tls10;
            TLS11 = tls11;
            TLS12 = tls12;
            OnboardKeyGeneration = onboardKeyGeneration;
            AccessPolicyConfig = accessPolicyConfig;
            DefaultAccessPolicy = defaultAccessPolicy;
            Dot1X = dot1X;
            RemoteUserHandling = remoteUserHandling;
            X509Token = x509Token;
            SAMLToken = samlToken;
            KerberosToken = kerberosToken;
            UsernameToken = usernameToken;
            HttpDigest = httpDigest;
            RELToken = relToken;
            SupportedEAPMethods = supportedEAPMethods;
            MaxUsers = maxUsers;
            MaxUserNameLength = maxUserNameLength;
            MaxPasswordLength = maxPasswordLength;
        }
    }
}
