/*
 * Receiver progress: no data received yet, more data required, or completed.
 */
namespace Dalledor.Protocols.Receiver {
    public enum DataReceiverState {
        NoDataReceived,
        MoreDataRequired,
        Completed
    }
}
