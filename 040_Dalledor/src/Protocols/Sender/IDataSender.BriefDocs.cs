/*
 * Outgoing counterpart to the receiver: FillBuffer takes its buffer by ref, Size comes with a
 * SizeChanged event, and the generic subtype sets the data.
 */
using System;

namespace Dalledor.Protocols.Sender {
    public interface IDataSender {
        event EventHandler SizeChanged;

        int Size { get; }
        DataSenderState State { get; }

        FillBufferResult FillBuffer(ref ArraySegment<byte> buffer);
        void Reset();
    }

    public interface IDataSender<in T> : IDataSender {
        void SetData(T data);
    }
}
