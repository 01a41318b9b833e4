/*
 * Wrappers for the two native handles that follow reading a network: the executable network loaded
 * onto a device, and the infer requests it creates. The usual order is CreateInferRequest, GetBlob
 * to fill the inputs, Infer, then GetBlob to read the outputs. Both classes free their handle
 * exactly once: public Dispose frees it, suppresses the finalizer and marks the object disposed,
 * while the finalizer frees it if Dispose was never called.
 */
using System;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    /// <summary>
    /// A network loaded to a device by <see cref="Core.LoadNetwork(Network, string, System.Collections.Generic.IReadOnlyDictionary{string, string})"/>.
    /// </summary>
    public sealed unsafe class ExecutableNetwork : IDisposable
    {
        private ie_executable* _executable;

        internal ExecutableNetwork(ie_executable* executable)
        {
            _executable = executable;
        }

        public InferRequest CreateInferRequest()
        {
            // Checked first, because after disposal the handle is null and the native call must
            // not see it.
            Verify.State.IsNotDisposed(this, IsDisposed);

            ie_infer_request* request = null;
            Status.Check(inference_engine_c_api.ie_exec_network_create_infer_request(_executable, &request), "ie_exec_network_create_infer_request");
            return new InferRequest(request);
        }

        ~ExecutableNetwork()
        {
            // Finalizer path: only the native handle is freed, no managed objects are touched.
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        private void Dispose(bool disposing)
        {
            if (_executable != null)
            {
                ie_executable* executable = _executable;
                inference_engine_c_api.ie_exec_network_free(&executable);
                _executable = null;
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                // The handle is already released, so the finalizer would have nothing left to do.
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }

    /// <summary>
    /// One inference of an executable network: its blobs are filled and read by name.
    /// </summary>
    public sealed unsafe class InferRequest : IDisposable
    {
        private ie_infer_request* _request;

        internal InferRequest(ie_infer_request* request)
        {
            _request = request;
        }

        public Blob GetBlob(string name)
        {
            Verify.Argument.IsNotNull(name, nameof(name));
            Verify.State.IsNotDisposed(this, IsDisposed);

            ie_blob* blob = null;
            using (var nativeName = new StringHelper(name))
                Status.Check(inference_engine_c_api.ie_infer_request_get_blob(_request, (sbyte*)nativeName, &blob), "ie_infer_request_get_blob");
            // The wrapper owns the returned blob, so each call gives a separate Blob that must be
            // disposed by its caller.
            return new Blob(blob, true);
        }

        public void Infer()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Blocks until the engine has run the network; output blobs are read afterwards
            // through GetBlob.
            Status.Check(inference_engine_c_api.ie_infer_request_infer(_request), "ie_infer_request_infer");
        }

        ~InferRequest()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        private void Dispose(bool disposing)
        {
            if (_request != null)
            {
                ie_infer_request* request = _request;
                inference_engine_c_api.ie_infer_request_free(&request);
                _request = null;
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
