/*
 * Public buffer-source flags whose values are cast from AV_BUFFERSRC_FLAG, giving 1, 4 and 8.
 */
using System;
using static FFmpeg.AV_BUFFERSRC_FLAG;

namespace Dalledor.FFmpeg
{
	[Flags]
	public enum BufferSourceFlags
	{
		None = 0,
		NoCheckFormat = (int)CHECK_FORMAT,
		Push = (int)PUSH,
		KeepReference = (int)KEEP_REF
	}
}
