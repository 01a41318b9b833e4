/*
 * Serializer contract: Measure returns an int size for the data, and Serialize writes the data
 * into a given segment.
 */
using System;

namespace Dalledor.Protocols.Sender {
    public interface IDataSerializer<in T> {
        int? FixedSize { get; }

        int Measure(T data);
        void Serialize(T data, ArraySegment<byte> buffer);
    }
}
