/*
 * Deserializer that turns a byte segment into T; its nullable FixedSize means a size may be
 * absent.
 */
using System;

namespace Dalledor.Protocols.Receiver {
    public interface IDataDeserializer<out T> {
        int? FixedSize { get; }

        T Deserialize(ArraySegment<byte> data);
    }
}
