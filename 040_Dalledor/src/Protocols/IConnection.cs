/*
 * One generic Send method hands a value of any type to a connection.
 */
namespace Dalledor.Protocols {
    public interface IConnection {
        void Send<T>(T data);
    }
}
