/*
 * Immutable record of three streaming capability flags, RTPMulticast, RTP_TCP and RTP_RTSP_TCP,
 * each set once by the constructor.
 */
namespace Dalledor.Onvif;

public class RealTimeStreamingCapabilities
{

    public RealTimeStreamingCapabilities(bool rtpMulticast, bool rtp_tcp, bool rtp_rtsp_tcp)
    {
        RTPMulticast = rtpMulticast;
        RTP_TCP = rtp_tcp;
        RTP_RTSP_TCP = rtp_rtsp_tcp;
    }
    public bool RTPMulticast { get; }
    public bool RTP_TCP { get;  }
    public bool RTP_RTSP_TCP { get; }
}
