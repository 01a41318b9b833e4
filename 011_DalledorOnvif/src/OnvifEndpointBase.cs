using System;

namespace Dalledor.Onvif
{
    /// <summary>
    /// What every service endpoint shares: the service address, the credentials that sign each
    /// request, and the send options (null gives SOAP's defaults).
    /// </summary>
    public abstract class OnvifEndpointBase
    {
        protected OnvifEndpointBase(Uri uri, DeviceAccessCredentials accessCredentials)
        {
            Uri = uri;
            AccessCredentials = accessCredentials;
        }

        public Uri Uri { get; }

        public DeviceAccessCredentials AccessCredentials { get; }

        public SoapSendRequestOptions SendRequestOptions { get; set; }
    }
}
