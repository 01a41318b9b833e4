/*
 * Shows typed data together with its packet info, or clears what is shown.
 */
namespace Dalledor.FFmpeg.Data {
    public interface IDataRenderer<T> {
        void Clear();

        void Present(IPacketInfo packetInfo, T data);
    }
}
