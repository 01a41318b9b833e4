/*
 * Exposes a global tracer that exists only while tracing is enabled and is null otherwise.
 */
namespace Dalledor.Diagnostics.Logs
{
	public static class Tracing
	{
		public static ITracer Tracer { get; private set; }

		public static bool TracingIsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				if (_isEnabled != value)
				{
					// Setting the current value again keeps the existing tracer.
					Tracer = value ? LogManager.CreateTracer() : null;

					_isEnabled = value;
				}
			}
		}

		private static bool _isEnabled;
	}
}
