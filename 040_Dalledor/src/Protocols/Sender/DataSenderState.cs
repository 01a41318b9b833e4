/*
 * Three sender progress states: not started, partially completed or completed.
 */
namespace Dalledor.Protocols.Sender {
    public enum DataSenderState {
        NotStarted,
        PartiallyCompleted,
        Completed
    }
}
