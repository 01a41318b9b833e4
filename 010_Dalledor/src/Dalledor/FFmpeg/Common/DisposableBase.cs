/*
 * Gives subclasses one cleanup method: the public Dispose suppresses finalization and calls
 * Dispose(true) once, and the finalizer calls Dispose(false).
 */
namespace Dalledor.FFmpeg.Common {
    using System;

    public abstract class DisposableBase : IDisposable {
        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        ~DisposableBase() => Dispose(false);

        public bool IsDisposed { get; private set; }


        public void Dispose() {
            if (IsDisposed) {
                return;
            }
            GC.SuppressFinalize(this);
            Dispose(true);
            IsDisposed = true;
        }

        protected abstract void Dispose(bool disposing);
    }
}
