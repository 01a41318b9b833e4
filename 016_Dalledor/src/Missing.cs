/*
 * Declares sequential-layout value types whose byte size comes from the StructLayout Size, not
 * from their single private field, so pointers and arrays of them advance by that size.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct NeuroLayer
{
	private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _INeuroNet
{
	private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 80)]
internal struct _NeuroNetFPU
{
	private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 88)]
internal struct _NeuroNetSSE2
{
	private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 152)]
internal struct CPUID
{
	private int _data;
}
