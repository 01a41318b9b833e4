/*
 * Immutable set of security capability flags plus the list of supported EAP method numbers, all
 * supplied at construction.
 */
namespace Dalledor.Onvif;

public class SecurityCapabilities
{
    /// <summary>
    /// No argument is validated, and every value is stored exactly as passed.
    /// </summary>
    public SecurityCapabilities(
        bool tls10, bool tls11, bool tls12,
        bool onboardKeyGeneration, bool accessPolicyConfig,
        bool x509Token, bool samlToken, bool kerberosToken, bool relToken,
        bool dot1X, IReadOnlyList<int> supportedEAPMethods, bool remoteUserHandling)
    {
        TLS10 = tls10;
        TLS11 = tls11;
        TLS12 = tls12;
        OnboardKeyGeneration = onboardKeyGeneration;
        AccessPolicyConfig = accessPolicyConfig;
        X509Token = x509Token;
        SAMLToken = samlToken;
        KerberosToken = kerberosToken;
        RELToken = relToken;
        Dot1X = dot1X;
        // The list reference is stored as given, so changes made later through the caller's list,
        // if it is mutable, show through this property.
        SupportedEAPMethods = supportedEAPMethods;
        RemoteUserHandling = remoteUserHandling;
    }


    public bool TLS10 { get; }
    public bool TLS11 { get; }
    public bool TLS12 { get; }
    public bool OnboardKeyGeneration { get; }
    public bool AccessPolicyConfig { get; }
    public bool X509Token { get; }
    public bool SAMLToken { get; }
    public bool KerberosToken { get; }
    public bool RELToken { get; }
    public bool Dot1X { get; }
    public IReadOnlyList<int> SupportedEAPMethods { get; }
    public bool RemoteUserHandling { get; }
}
