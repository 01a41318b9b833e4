/*
 * Predefined SOAP faults that a device may return. Each is built once as a static read-only
 * property from a fault code chain, a short reason and a longer description. The top-level code is
 * in the SOAP envelope namespace, and sender and receiver faults add one ONVIF error subcode
 * beneath it. FaultCode.Matches can compare a received code chain against these level by level.
 */
namespace Dalledor.Onvif
{
    public static class GenericFaults
    {
        /// <summary>
        /// Every fault below shares these two specifiers. Matches compares namespaces by Name, so
        /// the env and ter prefixes only shape ToString output.
        /// </summary>
        private static readonly XmlNamespaceSpecifier env = new XmlNamespaceSpecifier("env", "http://www.w3.org/2003/05/soap-envelope");
        private static readonly XmlNamespaceSpecifier ter = new XmlNamespaceSpecifier("ter", "http://www.onvif.org/ver10/error");

        /// <summary>
        /// The first three faults have a single-level code with no subcode, so they match only a
        /// received code that also has no subcode.
        /// </summary>
        public static SoapFault VersionMismatch { get; } = new SoapFault(
            new FaultCode(env, "VersionMismatch"),
            "SOAP version mismatch",
            "The device found an invalid element information item instead of the expected Envelope element information item.");

        public static SoapFault MustUnderstand { get; } = new SoapFault(
            new FaultCode(env, "MustUnderstand"),
            "SOAP header blocks not understood",
            "One or more mandatory SOAP header blocks were not understood.");

        public static SoapFault DataEncodingUnknown { get; } = new SoapFault(
            new FaultCode(env, "DataEncodingUnknown"),
            "Unsupported SOAP data encoding",
            "SOAP header block or SOAP body child element information item is scoped with data encoding that is not supported by the device.");

        /// <summary>
        /// Sender faults, from here down to NotAuthorized, put the cause on the request. The top
        /// code is env:Sender and the ter subcode names the problem, for example ter:WellFormed.
        /// </summary>
        public static SoapFault WellFormedError { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "WellFormed")),
            "Well-formed Error",
            "XML Well-formed violation occurred.");

        public static SoapFault TagMismatch { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "TagMismatch")),
            "Tag Mismatch",
            "There was a tag name or namespace mismatch.");

        public static SoapFault NoTag { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "Tag")),
            "No Tag",
            "XML element tag was missing.");

        public static SoapFault NamespaceError { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "Namespace")),
            "Namespace Error",
            "SOAP Namespace error occurred.");

        public static SoapFault MissingAttribute { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "MissingAttr")),
            "Required Attribute not present",
            "There was a missing required attribute.");

        public static SoapFault ProhibitedAttribute { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "ProhibAttr")),
            "Prohibited Attribute",
            "A prohibited attribute was present.");

        /// <summary>
        /// InvalidArgs and InvalidArgVal differ only in their subcode, so a received fault needs
        /// the subcode to tell them apart. A bare env:Sender matches neither.
        /// </summary>
        public static SoapFault InvalidArguments { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "InvalidArgs")),
            "Invalid Args",
            "An error due to any of the following: missing argument, too many arguments, arguments are of the wrong data type.");

        public static SoapFault InvalidArgumentValue { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "InvalidArgVal")),
            "Argument Value Invalid",
            "The argument value is invalid.");

        public static SoapFault UnknownAction { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "UnknownAction")),
            "Unknown Action",
            "An unknown action is specified.");

        public static SoapFault OperationProhibited { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "OperationProhibited")),
            "Operation not Permitted",
            "The requested operation is not permitted by the device.");

        public static SoapFault NotAuthorized { get; } = new SoapFault(
            new FaultCode(env, "Sender", new FaultCode(ter, "NotAuthorized")),
            "Sender not Authorized",
            "The action requested requires authorization and the sender is not authorized.");

        /// <summary>
        /// Receiver faults, from here to the end, put the cause on the device. The top code is
        /// env:Receiver, with a ter subcode naming the case.
        /// </summary>
        public static SoapFault ActionNotSupported { get; } = new SoapFault(
            new FaultCode(env, "Receiver", new FaultCode(ter, "ActionNotSupported")),
            "Optional Action Not Implemented",
            "The requested action is optional and is not implemented by the device.");

        /// <summary>
        /// The subcode text is Action, not ActionFailed, and a received code must use exactly that
        /// text to match.
        /// </summary>
        public static SoapFault ActionFailed { get; } = new SoapFault(
            new FaultCode(env, "Receiver", new FaultCode(ter, "Action")),
            "Action Failed",
            "The requested SOAP action failed.");

        /// <summary>
        /// The subcode OutofMemory has a lowercase o, and Code is compared with ordinal,
        /// case-sensitive string equality, so a received code must spell it exactly this way.
        /// </summary>
        public static SoapFault OutOfMemory { get; } = new SoapFault(
            new FaultCode(env, "Receiver", new FaultCode(ter, "OutofMemory")),
            "Out of Memory",
            "The device does not have sufficient memory to complete the action.");

        public static SoapFault CriticalError { get; } = new SoapFault(
            new FaultCode(env, "Receiver", new FaultCode(ter, "CriticalError")),
            "Critical Error",
            "The device has encountered an error condition which it cannot recover by itself and needs reset or power cycle.");
    }
}
