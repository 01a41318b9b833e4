/*
 * Hooks a native format context's interrupt callback to this object, so blocking native operations
 * can ask whether to abort. The answer comes from ForceInterrupt or from handlers of the Cancel
 * event.
 */
using FFmpeg;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg
{
    internal sealed unsafe class InterruptCallback : Common.DisposableBase
    {
        private readonly GCHandle _handle;
        private readonly CancelEventArgs _eventArgs = new CancelEventArgs();

        public InterruptCallback(AVFormatContext* context)
        {
            // A normal (strong) handle keeps this object alive and lets the static callback
            // recover it from the opaque pointer. It is freed if wiring fails or on dispose.
            _handle = GCHandle.Alloc(this);

            try
            {
                context->interrupt_callback.callback = (void*)Marshal.GetFunctionPointerForDelegate(_callback);
                context->interrupt_callback.opaque = (void*)GCHandle.ToIntPtr(_handle);
            }
            catch
            {
                _handle.Free();
                throw;
            }
        }

        public event EventHandler<CancelEventArgs> Cancel;
        public bool ForceInterrupt { get; set; }
        public bool ShouldInterrupt
        {
            get
            {
                if (ForceInterrupt)
                    return true;

                var handler = Cancel;
                if (handler != null)
                {
                    // The shared args object is reset before each poll, so a Cancel set during an
                    // earlier poll does not carry over.
                    _eventArgs.Cancel = false;
                    handler(this, _eventArgs);
                    if (_eventArgs.Cancel)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Held in a static field so the delegate behind the native function pointer is never
        /// collected.
        /// </summary>
        private static readonly AVIOInterruptCB.Callback _callback = CallbackProc;

        /// <summary>
        /// Returns 0 to let native code continue and 1 to interrupt. A missing target or any
        /// exception also yields 1.
        /// </summary>
        private static int CallbackProc(void* opaque)
        {
            try
            {
                var handle = GCHandle.FromIntPtr(new IntPtr(opaque));
                var wrapper = (InterruptCallback)handle.Target;
                if (wrapper != null && !wrapper.ShouldInterrupt)
                    return 0;

                return 1;
            }
            catch
            {
                return 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_handle.IsAllocated)
                _handle.Free();
        }
    }
}
