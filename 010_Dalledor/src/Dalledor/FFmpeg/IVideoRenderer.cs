namespace Dalledor.FFmpeg;

/// <summary>
/// Shows the decoded video frames.
/// </summary>
public interface IVideoRenderer
{
    void RenderFrame(IPacketInfo packetInfo, VideoFrame frame);
}
