/*
 * Reserves unmanaged memory with Marshal.AllocHGlobal, over-allocating by align - 1 bytes so the
 * constructor can move the start up to the next multiple of align. Pointer is that shifted start,
 * while _memory keeps the raw block address, and Clone repeats the same over-allocation before
 * copying Count bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.NeuroNet
{
    internal partial struct AlignedMemory : IDisposable
    {
        /// <summary>
        /// Raw address returned by AllocHGlobal, kept apart from the shifted Pointer; it is
        /// IntPtr.Zero in a default instance, which Clone checks for.
        /// </summary>
        private IntPtr _memory;

        public static AlignedMemory Allocate(int count, int align)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }

            return new AlignedMemory(Marshal.AllocHGlobal(checked(count + align - 1)), count, align);
        }

        private unsafe AlignedMemory(IntPtr memory, int count, int align)
        {
            _memory = memory;
            long value = memory.ToInt64();
            // Example: raw address 0x1003 with align 16 gives mod 3, so the start moves 13 bytes
            // to 0x1010, within the 15 spare bytes.
            long mod = value % align;

            if (mod != 0)
            {
                memory = new IntPtr(value + (align - mod));
            }

            Pointer = (byte*)memory.ToPointer();
            Count = count;
            Alignment = align;
        }

        public unsafe byte* Pointer { get; }

        public int Count { get; }

        public int Alignment { get; }

        public unsafe void Clear()
        {
            new Span<byte>(Pointer, Count).Clear();
        }

        public unsafe AlignedMemory Clone()
        {
            if (_memory == IntPtr.Zero)
            {
                return new AlignedMemory();
            }

            IntPtr memory = Marshal.AllocHGlobal(Count + Alignment - 1);
            try
            {
                AlignedMemory clone = new AlignedMemory(memory, Count, Alignment);
                // Copies Count bytes from the aligned start of the source block.
                Buffer.MemoryCopy(Pointer, clone.Pointer, Count, Count);

                return clone;
            }
            catch
            {
                // If building or copying the clone throws, the new block is freed here because no
                // instance owns it yet.
                Marshal.FreeHGlobal(memory);
                throw;
            }
        }
    }
}
