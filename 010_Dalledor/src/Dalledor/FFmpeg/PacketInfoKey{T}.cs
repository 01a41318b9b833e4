/*
 * Typed wrapper around an id key; T fixes the value type stored under that id.
 */
using System;

namespace Dalledor.FFmpeg
{
    public readonly struct PacketInfoKey<T>
    {
        public PacketInfoKey(Int32 id)
        {
            Key = new PacketInfoKey(id);
        }

        public Type DataType => typeof(T);

        internal PacketInfoKey Key { get; }
    }
}
