/*
 * Untyped key identity used inside packet info dictionaries; two keys are equal exactly when their
 * ids match, and the id itself serves as the hash code.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    internal readonly struct PacketInfoKey : IEquatable<PacketInfoKey>
    {
        internal PacketInfoKey(Int32 id)
        {
            Id = id;
        }

        public Int32 Id { get; }

        public override bool Equals(object obj)
        {
            return obj is PacketInfoKey key && this == key;
        }

        public bool Equals(PacketInfoKey other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static bool operator ==(PacketInfoKey left, PacketInfoKey right)
        {
            return left.Id == right.Id;
        }

        public static bool operator !=(PacketInfoKey left, PacketInfoKey right)
        {
            return left.Id != right.Id;
        }

        /// <summary>
        /// Comparer with the same id-based rules, handed to the packet info dictionary.
        /// </summary>
        public static IEqualityComparer<PacketInfoKey> EqualityComparer { get; } = new EqualityComparerImpl();

        private sealed class EqualityComparerImpl : IEqualityComparer<PacketInfoKey>
        {
            public bool Equals(PacketInfoKey x, PacketInfoKey y) => x == y;
            public int GetHashCode(PacketInfoKey obj) => obj.Id;
        }
    }
}
