/*
 * Flags for reading from a buffer sink: peek, or no request.
 */
using System;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum BufferSinkFlags
	{
		None = 0,
		Peek = 1,
		NoRequest = 2
	}
}
