/*
 * Lets native code run a managed Action when an operation completes. The constructor allocates an
 * unmanaged ie_complete_call_back. Its function field points at one shared static trampoline, and
 * its argument is a weak GCHandle to this instance. The trampoline resolves the handle and invokes
 * the action. Dispose frees the handle and the native block.
 */
using System;
using System.Runtime.InteropServices;

using Dalledor.OpenVINO.Native;


namespace Dalledor.OpenVINO
{
    internal sealed unsafe class CompleteCallback : IDisposable
    {
        private unsafe delegate void CallbackProc(void* arg);

        private unsafe ie_complete_call_back* _callback;
        private GCHandle _this;
        private readonly Action _action;

        /// <summary>
        /// Kept in a static field so the delegate behind the native function pointer stays
        /// reachable.
        /// </summary>
        private static readonly unsafe CallbackProc _callbackProc = new CallbackProc(OnCompleted);

        public unsafe CompleteCallback(Action action)
        {
            _action = action;
            // A weak handle does not keep this object alive. If it is collected first, Target is
            // null and OnCompleted does nothing.
            _this = GCHandle.Alloc(this, GCHandleType.Weak);

            _callback = (ie_complete_call_back*)Marshal.AllocHGlobal(sizeof(ie_complete_call_back));
            _callback->completeCallBackFunc = Marshal.GetFunctionPointerForDelegate(_callbackProc).ToPointer();
            _callback->args = GCHandle.ToIntPtr(_this).ToPointer();
        }

        internal unsafe ie_complete_call_back* Pointer => _callback;

        private static unsafe void OnCompleted(void* arg)
        {
            var callback = (CompleteCallback)GCHandle.FromIntPtr(new IntPtr(arg)).Target;
            callback?._action.Invoke();
        }

        public unsafe bool IsDisposed => _callback == null;

        public unsafe void Dispose()
        {
            if (_this.IsAllocated)
            {
                _this.Free();
            }
            if (_callback != null)
            {
                Marshal.FreeHGlobal((IntPtr)_callback);
                _callback = null;
            }
        }
    }
}
