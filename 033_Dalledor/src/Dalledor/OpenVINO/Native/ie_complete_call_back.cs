/*
 * Holds untyped pointers to a completion callback function and its arguments.
 */
namespace Dalledor.OpenVINO.Native;

internal struct ie_complete_call_back
{
    public unsafe void* completeCallBackFunc;
    public unsafe void* args;
}
