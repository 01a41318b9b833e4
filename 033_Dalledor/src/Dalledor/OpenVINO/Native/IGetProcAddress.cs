/*
 * Contract for resolving a method name to a native-sized address.
 */
namespace Dalledor.OpenVINO.Native;

internal interface IGetProcAddress
{
    nint GetProcAddress(string methodName);
}
