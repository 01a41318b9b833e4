/*
 * Declares the native entry points the managed wrappers call: allocation and release in plain,
 * array and aligned forms, constructors for a NeuroLayer and for FPU and SSE2 networks, and a
 * CPUID query. Each constructor takes a pointer of the type it returns as its first argument. Only
 * the aligned allocator and its matching free bind by name to the C runtime through DllImport. The
 * other entry points are marked MethodImplOptions.Unmanaged with no DllImport.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Dalledor.NeuroNet;

internal class NeuroNetNative
{
	/// <summary>
	/// SetLastError lets Marshal.GetLastWin32Error report a failure after the call; p0 is the byte
	/// count and p1 the alignment, as _aligned_malloc takes them.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "_aligned_malloc")]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* _aligned_malloc(ulong p0, ulong p1);

	/// <summary>
	/// Layer frees its NeuroLayer through this; memory from _aligned_malloc has to go back through
	/// _aligned_free instead, since the two allocators do not mix.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void OperatorDelete(void* p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void OperatorDelete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* OperatorNewArray(ulong p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "_aligned_free")]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void _aligned_free(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe NeuroLayer* ConstructNeuroLayer(NeuroLayer* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe NeuroLayer* ConstructNeuroLayer(NeuroLayer* p0, int p1, int p2, double* p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe _NeuroNetFPU* ConstructNeuroNetFpu(_NeuroNetFPU* p0, NeuroLayer* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe _NeuroNetSSE2* ConstructNeuroNetSse2(_NeuroNetSSE2* p0, NeuroLayer* p1, int p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* @new(ulong p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern CPUID __get_cpuid();
}
