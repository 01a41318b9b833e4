/*
 * Three connection states for a named pipe client: disconnected, connecting or connected.
 */
namespace Dalledor.Protocols {
    public enum NamedPipeClientState {
        Disconnected,
        Connecting,
        Connected
    }
}
