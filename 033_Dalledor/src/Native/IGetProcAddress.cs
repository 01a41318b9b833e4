/*
 * The same name-to-address lookup contract as the OpenVINO.Native interface, declared in the
 * Native namespace.
 */
using System;

namespace Native;

internal interface IGetProcAddress
{
    nint GetProcAddress(string methodName);
}
