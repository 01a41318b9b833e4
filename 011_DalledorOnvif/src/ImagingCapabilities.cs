/*
 * Holds only the imaging service address, set once and read-only.
 */
using System;

namespace Dalledor.Onvif
{
    public class ImagingCapabilities
    {
        public ImagingCapabilities(Uri address)
        {
            Address = address;
        }

        public Uri Address { get; }
    }
}
