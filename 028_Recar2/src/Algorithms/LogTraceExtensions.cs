using Dalledor.Diagnostics.Logs;

namespace Recar2.Algorithms;

/// <summary>
/// Log.Trace()?.Write(...) in the strategies: the tracer while tracing is on
/// (Tracing.TracingIsEnabled), otherwise null, so nothing is written.
/// </summary>
internal static class LogTraceExtensions
{
	public static ITracer Trace(this ILog log) => Tracing.Tracer;
}
