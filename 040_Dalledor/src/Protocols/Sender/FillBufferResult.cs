/*
 * Result of one FillBuffer call: completed, or more buffer space required.
 */
namespace Dalledor.Protocols.Sender {
    public enum FillBufferResult {
        Completed,
        MoreSpaceRequired
    }
}
