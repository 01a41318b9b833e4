/*
 * Result of feeding one segment to a receiver: more data required, or completed.
 */
namespace Dalledor.Protocols.Receiver {
    public enum AddDataResult {
        MoreDataRequired,
        Completed
    }
}
