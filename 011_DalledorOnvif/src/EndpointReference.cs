/*
 * Wraps an endpoint address string, stored as given without parsing.
 */
namespace Dalledor.Onvif
{
    public class EndpointReference
    {
        public EndpointReference(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }
}
