/*
 * Groups one device's per-service capability objects into a single read-only result: analytics,
 * device, events, imaging, media and PTZ. The constructor stores each argument as given without
 * checks, so any category may be null.
 */
namespace Dalledor.Onvif
{
    public class Capabilities
    {
        public Capabilities(
            AnalyticsCapabilities analyticsCapabilities,
            DeviceCapabilities deviceCapabilities,
            EventCapabilities eventCapabilities,
            ImagingCapabilities imagingCapabilities,
            MediaCapabilities mediaCapabilities,
            PTZCapabilities ptzCapabilities)
        {
            Analytics = analyticsCapabilities;
            Device = deviceCapabilities;
            Events = eventCapabilities;
            Imaging = imagingCapabilities;
            Media = mediaCapabilities;
            PTZ = ptzCapabilities;
        }

        public AnalyticsCapabilities Analytics { get; }
        public DeviceCapabilities Device { get; }
        public EventCapabilities Events { get; }
        public ImagingCapabilities Imaging { get; }
        public MediaCapabilities Media { get; }
        public PTZCapabilities PTZ { get; }
    }
}
