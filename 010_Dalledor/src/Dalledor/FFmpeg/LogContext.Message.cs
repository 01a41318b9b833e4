using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
	// The formatting of a log message by FFmpeg itself (av_log_format_line2), with the
	// "[name @ address]" prefix of the logging object.
	public readonly ref partial struct LogContext
	{
		private static unsafe string GetLogMessage(void* avcl, int level, sbyte* fmt, sbyte* vl)
		{
			const int size = 1024;
			sbyte* line = stackalloc sbyte[size];
			int printPrefix = 1;

			lib.avutil.av_log_format_line2(avcl, level, fmt, vl, line, size, &printPrefix);
			return Utility.AsManagedString(Encoding.UTF8, line);
		}
	}
}
