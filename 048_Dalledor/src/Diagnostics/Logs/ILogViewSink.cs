/*
 * Windows-only contravariant sink accepting one log event or a params array.
 */
using System.Runtime.Versioning;

namespace Dalledor.Diagnostics.Logs;

[SupportedOSPlatform("windows")]
public interface ILogViewSink<in T>
{
	void Post(T logEvent);
	void Post(params T[] logEvents);
}
