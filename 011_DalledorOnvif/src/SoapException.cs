/*
 * Exception that carries the SoapFault behind it. The single-argument constructor uses the fault's
 * reason as the message.
 */
namespace Dalledor.Onvif;

[Serializable]
public class SoapException : Exception
{
    public SoapException(SoapFault fault) : base(fault?.Reason)
    {
        Fault = fault;
    }

    public SoapException(SoapFault fault, string message) : base(message)
    {
        Fault = fault;
    }

    public SoapException(SoapFault fault, string message, Exception inner) : base(message, inner)
    {
        Fault = fault;
    }

    /// <summary>
    /// The serialization constructor never assigns Fault, so a deserialized instance has a null
    /// Fault.
    /// </summary>
    protected SoapException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    public SoapFault Fault { get; }
}
