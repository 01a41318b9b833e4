/*
 * Wraps a native blob handle: each property and buffer query calls the engine again through
 * SafeGetPointer and passes the status to Status.Check, which turns any failure into an exception.
 * Dispose frees the handle only when the wrapper owns it and then drops the pointer.
 */
using System;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    public sealed partial class Blob
    {
        /// <summary>
        /// Wraps a blob the engine handed out; an owned one is freed on dispose.
        /// </summary>
        internal unsafe Blob(ie_blob* blob, bool ownsMemory)
        {
            _blob = blob;
            _ownsMemory = ownsMemory;
        }

        public unsafe Layout Layout
        {
            get
            {
                layout_e layout;
                // The engine writes the layout into the local, and the value is cast directly to
                // the managed Layout.
                Status.Check(inference_engine_c_api.ie_blob_get_layout(SafeGetPointer(), &layout), "ie_blob_get_layout");
                return (Layout)layout;
            }
        }

        public unsafe Precision Precision
        {
            get
            {
                precision_e precision;
                Status.Check(inference_engine_c_api.ie_blob_get_precision(SafeGetPointer(), &precision), "ie_blob_get_precision");
                return (Precision)precision;
            }
        }

        public unsafe Dimensions GetDimensions()
        {
            dimensions dims;
            Status.Check(inference_engine_c_api.ie_blob_get_dims(SafeGetPointer(), &dims), "ie_blob_get_dims");
            return Dimensions.FromNative(&dims);
        }

        /// <summary>
        /// Gives the writable buffer, which is how input data is filled; GetReadOnlyBuffer asks the
        /// engine for the const buffer instead.
        /// </summary>
        public unsafe IntPtr GetBuffer()
        {
            void* buffer = null;
            Status.Check(inference_engine_c_api.ie_blob_get_buffer(SafeGetPointer(), &buffer), "ie_blob_get_buffer");
            return (IntPtr)buffer;
        }

        public unsafe IntPtr GetReadOnlyBuffer()
        {
            void* buffer = null;
            Status.Check(inference_engine_c_api.ie_blob_get_cbuffer(SafeGetPointer(), &buffer), "ie_blob_get_cbuffer");
            return (IntPtr)buffer;
        }

        private unsafe void Dispose(bool disposing)
        {
            if (_blob != null)
            {
                // A blob not owned is only forgotten, its memory stays with whoever handed it out.
                if (_ownsMemory)
                {
                    // ie_blob_free takes the address of a pointer, so a local copy is passed and
                    // the field is cleared afterwards; a later call then skips the free.
                    ie_blob* blob = _blob;
                    inference_engine_c_api.ie_blob_free(&blob);
                }
                _blob = null;
            }
        }
    }
}
