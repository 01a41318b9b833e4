/*
 * Builds the SOAP request for the device service's GetDeviceInformation call and reads five
 * identity strings out of its response. The request element has no children. ParseResponse takes
 * the body from Envelope, requires the response element, and then requires each field inside it.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Device.Messages;

internal static class GetDeviceInformationMessage
{
    public static XDocument BuildRequest()
    {
        XElement message = new(Schema.GetDeviceInformation, new XAttribute(XNamespace.Xmlns + "tds", OnvifNamespaces.Device));
        return Envelope.WrapRequest(message);
    }

    public static DeviceInformation ParseResponse(XDocument response)
    {
        XElement body = Envelope.GetBody(response);
        XElement getDeviceInformationResponse = body.RequireElement(Schema.GetDeviceInformationResponse);

        // Every field is mandatory. The string cast yields the element's text, so an empty element
        // gives an empty string rather than null. Arguments go in constructor order: manufacturer,
        // model, firmware version, serial number, hardware id.
        return new DeviceInformation(
            (string)getDeviceInformationResponse.RequireElement(Schema.Manufacturer),
            (string)getDeviceInformationResponse.RequireElement(Schema.Model),
            (string)getDeviceInformationResponse.RequireElement(Schema.FirmwareVersion),
            (string)getDeviceInformationResponse.RequireElement(Schema.SerialNumber),
            (string)getDeviceInformationResponse.RequireElement(Schema.HardwareId));
    }

    private static class Schema
    {
        /// <summary>
        /// Unlike the capability fields, these names all sit in the device namespace.
        /// </summary>
        public static readonly XName GetDeviceInformation = XName.Get("GetDeviceInformation", OnvifNamespaces.Device);
        public static readonly XName GetDeviceInformationResponse = XName.Get("GetDeviceInformationResponse", OnvifNamespaces.Device);
        public static readonly XName Manufacturer = XName.Get("Manufacturer", OnvifNamespaces.Device);
        public static readonly XName Model = XName.Get("Model", OnvifNamespaces.Device);
        public static readonly XName FirmwareVersion = XName.Get("FirmwareVersion", OnvifNamespaces.Device);
        public static readonly XName SerialNumber = XName.Get("SerialNumber", OnvifNamespaces.Device);
        public static readonly XName HardwareId = XName.Get("HardwareId", OnvifNamespaces.Device);
    }
}
