using System;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Holds only the PTZ service address.
    /// </summary>
    public class PTZCapabilities
    {
        public PTZCapabilities(Uri address)
        {
            Address = address;
        }

        public Uri Address { get; }
    }
}
