/*
 * Per-connection context with a receiver, a sender lookup, a Start call and disposal.
 */
using System;

using Dalledor.Protocols.Receiver;
using Dalledor.Protocols.Sender;

namespace Dalledor.Protocols {
    public interface IClientContext : IDisposable {
        IDataReceiver DataReceiver { get; }
        IDataSendersRepository DataSendersRepository { get; }

        void Start();
    }
}
