using System;

namespace Dalledor.Video.FFmpeg
{
    /// <summary>
    /// Транспортный протокол RTSP.
    /// </summary>
    [Flags]
    public enum RTSPTransport
    {
        /// <summary>
        /// Любой транспортный протокол, поддерживаемый отправителем.
        /// </summary>
        Any = 0,

        /// <summary>
        /// <c>RTP/AVP</c> - UDP, одноадресная передача.
        /// </summary>
        UDP = 1 << 0,

        /// <summary>
        /// <c>RTP/AVP/TCP</c> - TCP, одноадресная передача.
        /// </summary>
        TCP = 1 << 1,
        /// <summary>
        /// Multicast UDP, kept as its own bit so it can be combined with the other transports.
        /// </summary>
        UDPMulticast = 1 << 2,

        /// <summary>
        /// HTTP and HTTPS start at bit 8, apart from the RTP transport bits.
        /// </summary>
        HTTP = 1 << 8,
        HTTPS = 1 << 9
    }
}
