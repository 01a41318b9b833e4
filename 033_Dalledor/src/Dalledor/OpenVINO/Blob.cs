/*
 * Wraps a native ie_blob pointer with a dispose pattern. Dispose runs Dispose(true) once,
 * suppresses finalization and marks the blob disposed, while the finalizer runs Dispose(false).
 * SafeGetPointer guards native access by turning a null pointer into ObjectDisposedException.
 * Extension methods construct output decoder objects over a blob.
 */
using System;
using System.Runtime.CompilerServices;

using Dalledor.OpenVINO.Native;


namespace Dalledor.OpenVINO
{
    public sealed partial class Blob : IDisposable
    {
        private unsafe ie_blob* _blob;
        private bool _ownsMemory;

        /// <summary>
        /// The casts keep numeric values, so managed Layout and Precision members must share their
        /// values with the native enums.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static tensor_desc GetTensorDesc(Precision precision, Layout layout, Dimensions dimensions)
        {
            return new tensor_desc
            {
                layout = (layout_e)layout,
                precision = (precision_e)precision,
                dims = dimensions.ToNative()
            };
        }

        /// <summary>
        /// Stores the given pointer as is.
        /// </summary>
        internal unsafe Blob(ie_blob* blob)
        {
            _blob = blob;
        }

        internal unsafe ie_blob* Pointer => _blob;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe ie_blob* SafeGetPointer()
        {
            ie_blob* pointer = _blob;
            if (pointer == null)
                throw new ObjectDisposedException("Blob");

            return pointer;
        }

        ~Blob()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // IsDisposed is set only after Dispose(true) returns, so if that call throws, the blob
            // stays unmarked and a later Dispose tries again.
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }

    public static class BlobExtensions
    {
        public static LprNetOutputDecoder<T> CreateLprNetOutputDecoder<T>(this Blob blob, ILprNetMapping<T> mapping)
        {
            return new LprNetOutputDecoder<T>(blob, mapping);
        }

        public static YoloOutputDecoder CreateYoloOutputDecoder(this Blob blob, YoloOutputParameters parameters)
        {
            return new YoloOutputDecoder(blob, parameters);
        }
    }
}
