/*
 * Looks up an exported function by name and returns its address as an IntPtr.
 */
using System;

namespace Native;

internal interface IGetProcAddress
{
    IntPtr GetProcAddress(string methodName);
}
