/*
 * Incremental receiver: each segment goes through AddDataSegment by ref, so an implementation can
 * replace the caller's segment. The generic subtype adds GetData for the result.
 */
using System;

namespace Dalledor.Protocols.Receiver {
    public interface IDataReceiver {
        event EventHandler Completed;

        AddDataResult AddDataSegment(ref ArraySegment<byte> data);

        DataReceiverState State { get; }
        int Size { get; set; }
        DataReceiverDataType DataType { get; }

        void Reset();
    }

    public interface IDataReceiver<out T> : IDataReceiver {
        T GetData();
    }
}
