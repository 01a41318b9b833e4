/*
 * Looks up an exported function's address by name as a native pointer.
 */
using System;

namespace Native {
    interface IGetProcAddress {
        IntPtr GetProcAddress(string methodName);
    }
}
