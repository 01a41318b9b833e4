namespace Dalledor.Onvif
{
    /// <summary>
    /// The property has no setter or constructor, so it is always false.
    /// </summary>
    public class DNSInformation
    {
        /// <summary>
        /// Indicates if the information is from DHCP.
        /// </summary>
        public bool FromDHCP { get; }
    }
}
