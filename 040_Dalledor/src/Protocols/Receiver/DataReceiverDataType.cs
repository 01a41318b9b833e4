/*
 * Says whether a receiver's data has a fixed size or a variable size.
 */
namespace Dalledor.Protocols.Receiver {
    public enum DataReceiverDataType {
        FixedSize,
        VariableSize
    }
}
