/*
 * Implements a libjpeg destination manager that collects compressed output in a chain of
 * fixed-size native blocks. Alloc places jpeg_destination_mgr at the start of a larger struct, so
 * libjpeg's dest pointer can be cast back to reach the chain. libjpeg calls init once, then empty
 * each time a block fills, then terminate. Each of these moves the current block into the chain.
 * GetChain exposes the result, Reset discards it so the manager can be reused, and Free releases
 * everything.
 */
using Dalledor.Imaging.Jpeg.Native;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Jpeg.IO
{
    internal static unsafe class BufferChainWriteCallbacks
    {
        /// <summary>
        /// jpeg_mgr must stay the first field, because the casts between jpeg_destination_mgr* and
        /// this struct rely on both sharing one address. buffer is the block libjpeg is filling
        /// now, which is not yet in the chain.
        /// </summary>
        private struct jpeg_destination_mgr_chain
        {
            public jpeg_destination_mgr jpeg_mgr;

            public BufferChain chain;
            public byte* buffer;
        }

        public static readonly delegate*<jpeg_destination_mgr*, void> FreeMethod = &Free;

        /// <summary>
        /// Kept in static fields so the delegates stay alive for as long as the native pointers
        /// taken from them in Init can be called.
        /// </summary>
        private static readonly InitializeDestinationCallback _onInit = init_destination_chain;
        private static readonly EmptyOutputBufferCallback _onEmpty = empty_output_buffer_chain;
        private static readonly TerminateDestinationCallback _onTerminate = term_destination_chain;

        public static jpeg_destination_mgr* Alloc(int bufferSize)
        {
            var ptr = Library.AllocStruct<jpeg_destination_mgr_chain>();
            Init(ptr, bufferSize);
            return (jpeg_destination_mgr*)ptr;
        }

        /// <summary>
        /// Installs the three callbacks and an empty chain. No block is allocated until libjpeg
        /// calls init_destination_chain.
        /// </summary>
        private static void Init(jpeg_destination_mgr_chain* ptr, int bufferSize)
        {
            ptr->jpeg_mgr.next_output_byte = null;
            ptr->jpeg_mgr.free_in_buffer = UIntPtr.Zero;
            ptr->jpeg_mgr.init_destination = Marshal.GetFunctionPointerForDelegate(_onInit).ToPointer();
            ptr->jpeg_mgr.empty_output_buffer = Marshal.GetFunctionPointerForDelegate(_onEmpty).ToPointer();
            ptr->jpeg_mgr.term_destination = Marshal.GetFunctionPointerForDelegate(_onTerminate).ToPointer();
            ptr->chain.buffer_size = bufferSize;
            ptr->chain.first = null;
            ptr->chain.last = null;
            ptr->chain.length = 0;
        }

        /// <summary>
        /// Frees the block in progress and every chained block. buffer_size is left unchanged, so
        /// the same manager can serve another compression.
        /// </summary>
        public static void Reset(jpeg_destination_mgr* dest)
        {
            var mgr = (jpeg_destination_mgr_chain*)dest;

            if (mgr->buffer != null)
            {
                Library.Free(mgr->buffer);
                mgr->buffer = null;
            }

            mgr->chain.Free();
        }

        /// <summary>
        /// Null is ignored. Reset runs first so the blocks are released while the manager holding
        /// their pointers still exists.
        /// </summary>
        public static void Free(jpeg_destination_mgr* dest)
        {
            if (dest == null)
                return;
            Reset(dest);
            Library.FreeStruct(dest);
        }

        /// <summary>
        /// The chain of blocks written so far into the manager made by Alloc.
        /// </summary>
        public static BufferChain* GetChain(jpeg_destination_mgr* dest) =>
            &((jpeg_destination_mgr_chain*)dest)->chain;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static jpeg_destination_mgr_chain* GetManager(jpeg_compress_struct* cinfo)
        {
            // Valid only when cinfo->dest came from Alloc; any other manager would be misread.
            return (jpeg_destination_mgr_chain*)cinfo->dest;
        }

        /// <summary>
        /// Called by libjpeg at the start of compression. It allocates the first block and hands
        /// all buffer_size bytes of it to libjpeg.
        /// </summary>
        private static void init_destination_chain(jpeg_compress_struct* cinfo)
        {
            var mgr = GetManager(cinfo);
            var buffer = (byte*)Library.Alloc(mgr->chain.buffer_size);
            mgr->jpeg_mgr.next_output_byte = buffer;
            mgr->jpeg_mgr.free_in_buffer = (nuint)mgr->chain.buffer_size;
            mgr->buffer = buffer;
        }

        /// <summary>
        /// The entry takes over mgr-&gt;buffer without copying it. The caller must then clear or
        /// replace mgr-&gt;buffer so the block is owned only once.
        /// </summary>
        private static BufferChainEntry* WrapAsChainEntry(jpeg_destination_mgr_chain* mgr, int written)
        {
            var content = Library.AllocStruct<BufferChainEntry>();
            content->data = mgr->buffer;
            content->length = mgr->chain.buffer_size;
            content->written = written;
            content->next = null;
            return content;
        }

        /// <summary>
        /// Links entry at the tail and adds its written count to length; an empty chain is
        /// recognised by last being null. Example: entries of 4096 and 1200 bytes give length 5296.
        /// </summary>
        private static void AppendEntry(jpeg_destination_mgr_chain* mgr, BufferChainEntry* entry)
        {
            if (mgr->chain.last != null)
            {
                mgr->chain.last->next = entry;
                mgr->chain.last = entry;
                mgr->chain.length += entry->written;
            }
            else
            {
                mgr->chain.first = entry;
                mgr->chain.last = entry;
                mgr->chain.length = entry->written;
            }
        }

        /// <summary>
        /// Written bytes are block size minus the space still free. Example: size 4096 with 4096
        /// free gives 0, so it returns false and the block stays current.
        /// </summary>
        private static bool AppendEntry(jpeg_destination_mgr_chain* mgr)
        {
            var written = mgr->chain.buffer_size - (int)mgr->jpeg_mgr.free_in_buffer;
            if (written <= 0)
                return false;

            var entry = WrapAsChainEntry(mgr, written);
            AppendEntry(mgr, entry);
            mgr->buffer = null;
            return true;
        }

        /// <summary>
        /// libjpeg calls this when the block is full, so the whole block counts as written. A fresh
        /// block of the same size replaces it. Returning 1 (TRUE) tells libjpeg to continue rather
        /// than suspend.
        /// </summary>
        private static byte empty_output_buffer_chain(jpeg_compress_struct* cinfo)
        {
            var mgr = GetManager(cinfo);
            var entry = WrapAsChainEntry(mgr, mgr->chain.buffer_size);
            AppendEntry(mgr, entry);
            var buffer = (byte*)Library.Alloc(mgr->chain.buffer_size);
            mgr->buffer = buffer;
            mgr->jpeg_mgr.next_output_byte = buffer;
            mgr->jpeg_mgr.free_in_buffer = (nuint)mgr->chain.buffer_size;
            return 1;
        }

        /// <summary>
        /// Called by libjpeg during jpeg_finish_compress. Example: a 4096-byte block with 1000 free
        /// chains 3096 bytes. An untouched block is freed here, because no entry will own it.
        /// </summary>
        private static void term_destination_chain(jpeg_compress_struct* cinfo)
        {
            var mgr = GetManager(cinfo);
            var written = mgr->chain.buffer_size - (int)mgr->jpeg_mgr.free_in_buffer;
            if (written > 0)
            {
                var entry = WrapAsChainEntry(mgr, written);
                AppendEntry(mgr, entry);
                mgr->buffer = null;
            }
            else if (mgr->buffer != null)
            {
                Library.Free(mgr->buffer);
                mgr->buffer = null;
            }
            mgr->jpeg_mgr.next_output_byte = null;
            mgr->jpeg_mgr.free_in_buffer = UIntPtr.Zero;
        }
    }
}
