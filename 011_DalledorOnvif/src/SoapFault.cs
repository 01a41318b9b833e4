/*
 * Immutable code, reason and details of a SOAP fault, stored as given.
 */
namespace Dalledor.Onvif;

public class SoapFault
{
    public SoapFault(FaultCode code, string reason, string details)
    {
        Code = code;
        Reason = reason;
        Details = details;
    }

    public FaultCode Code { get; }
    public string Reason { get; }
    public string Details { get; }
}
