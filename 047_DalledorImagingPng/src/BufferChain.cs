/*
 * Collects bytes into a singly linked chain of entries allocated through the png struct, then
 * copies them out as one contiguous run. Write appends and adds an entry whenever the last one is
 * full, and length counts every byte written, so a destination can be sized before WriteTo. Free
 * returns the entries and clears the chain but keeps buffer_size for the next use.
 */
using Dalledor.Imaging.Png.Native;
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png;

using Math = System.Math;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.None)]
internal unsafe struct BufferChain
{
    public BufferChainEntry* first;
    public BufferChainEntry* last;
    public int buffer_size;
    public int length;

    /// <summary>
    /// Copies each entry's written bytes in chain order, so pointer needs room for length bytes.
    /// </summary>
    public void WriteTo(byte* pointer)
    {
        var current = first;
        while (current is not null)
        {
            Library.CopyMemory(current->data, pointer, current->written);
            pointer += current->written;
            current = current->next;
        }
    }

    public void Free(png_struct* png)
    {
        var current = first;
        while (current is not null)
        {
            // next is read before the entry is freed, because the entry can't be read afterwards.
            var next = current->next;
            BufferChainEntry.Free(png, current);
            current = next;
        }
        this.length = default;
        this.first = default;
        this.last = default;
    }

    public void Write(png_struct* png, byte* data, int length)
    {
        // Zero or negative lengths return here, so an empty write never allocates an entry.
        if (length <= 0)
        {
            return;
        }

        var current = this.last;
        if (current is null)
        {
            current = BufferChainEntry.Allocate(png, this.buffer_size);
            this.first = current;
            this.last = current;
        }

        do
        {
            // For example, an entry of length 8 that holds 5 bytes takes 3 bytes of a 10-byte
            // write, and a new entry takes the other 7.
            if (current->written >= current->length)
            {
                var next = BufferChainEntry.Allocate(png, this.buffer_size);
                current->next = next;
                this.last = next;
                current = next;
            }

            var bytesToWrite = Math.Min(length, current->length - current->written);
            Library.CopyMemory(data, current->data + current->written, bytesToWrite);
            current->written += bytesToWrite;
            this.length += bytesToWrite;
            data += bytesToWrite;
            length -= bytesToWrite;
        }
        while (length > 0);
    }
}
