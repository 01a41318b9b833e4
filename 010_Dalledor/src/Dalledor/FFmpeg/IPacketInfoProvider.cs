namespace Dalledor.FFmpeg;

/// <summary>
/// Extracts what is known of a packet into a <see cref="PacketInfoContainer"/>.
/// </summary>
public interface IPacketInfoProvider
{
    void ExtractInfo(Packet packet, PacketInfoContainer packetInfoContainer);
}
