/*
 * Generic lookup that returns an IDataSender<T> for a requested type T.
 */
namespace Dalledor.Protocols.Sender {
    public interface IDataSendersRepository {
        IDataSender<T> TryFindDataSender<T>();
    }
}
