// Stand-in for kernel32's CopyMemory (RtlMoveMemory), which AviVideoFile (038) calls by name to copy
// frame rows: kernel32 is not on this machine, so the bytes are copied here (overlap allowed).
namespace Native
{
	static partial class Kernel32
	{
		public static unsafe void CopyMemory(void* destination, void* source, int length)
		{
			System.Buffer.MemoryCopy(source, destination, length, length);
		}
	}
}
