namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Holds reseult of RTSP request.
    /// </summary>
    public class RtspScanResult
    {}    
}
