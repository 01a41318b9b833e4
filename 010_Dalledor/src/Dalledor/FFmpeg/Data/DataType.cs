/*
 * Tags a data item as either a packet or the end-of-stream marker.
 */
namespace Dalledor.FFmpeg.Data {
    public enum DataType {
        Packet,
        EndOfStream,
    }
}
