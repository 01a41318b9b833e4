/*
 * Factory contract that turns an IConnection into an IClientContext for that connection.
 */
namespace Dalledor.Protocols {
    public interface IProtocol {
        IClientContext CreateClientContext(IConnection connection);
    }
}
