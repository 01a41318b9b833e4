/*
 * Exposes a read-only address and counts of video, audio and relay channels; no constructor sets
 * them, so they keep default values.
 */
using System;

namespace Dalledor.Onvif
{
    public class DeviceIOCapabilities
    {
        public Uri Address { get; }
        public int VideoSources { get; }
        public int VideoOutputs { get; }
        public int AudioSources { get; }
        public int AudioOutputs { get; }
        public int RelayOutputs { get; }
    }
}
