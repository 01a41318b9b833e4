/*
 * Base for the JPEG decoder and encoder that owns one native error-manager struct, which their
 * native contexts point to. GetErrorManager allocates it on first use and reuses it afterwards.
 * Disposal, explicit or by finalizer, frees it.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg
{
    public abstract class Context : System.IDisposable
    {
        private unsafe jpeg_error_mgr* _error;

        private protected Context() { }

        private protected unsafe jpeg_error_mgr* GetErrorManager()
        {
            if (_error == null)
            {
                _error = Library.AllocStruct<jpeg_error_mgr>();
            }

            // Error handling is set up again on every call, including when the struct already
            // exists.
            return Library.SetupErrorHandling(_error);
        }

        ~Context()
        {
            Dispose(false);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (_error != null)
            {
                Library.FreeStruct(_error);
                _error = null;
            }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
