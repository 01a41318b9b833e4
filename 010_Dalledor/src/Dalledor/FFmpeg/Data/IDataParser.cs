/*
 * Turns packet info and an optional packet into a typed value, reporting success.
 */
namespace Dalledor.FFmpeg.Data {
    public interface IDataParser<T> {
        bool TryParse(IPacketInfo packetInfo, Packet? packet, out T? data);
    }
}
