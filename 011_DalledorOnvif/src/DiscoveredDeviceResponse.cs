/*
 * Pairs the network endpoint that a discovery reply came from with its parsed probe match. Both
 * are checked for null through Verify.Argument.IsNotNull before they are stored.
 */
using System.Net;

namespace Dalledor.Onvif
{
    public class DiscoveredDeviceResponse
    {
        public DiscoveredDeviceResponse(EndPoint endPoint, ProbeMatch probeMatch)
        {
            Verify.Argument.IsNotNull(endPoint, nameof(endPoint));
            Verify.Argument.IsNotNull(probeMatch, nameof(probeMatch));

            EndPoint = endPoint;
            ProbeMatch = probeMatch;
        }

        public EndPoint EndPoint { get; }
        public ProbeMatch ProbeMatch { get; }
    }
}
