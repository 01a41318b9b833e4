/*
 * Minimum and maximum limits for listener port, connection backlog, response status code, worker
 * thread count and request queue size, held as compile-time constants.
 */
namespace Dalledor.Http.Net.Implementation
{
	using System;

	public static class HttpConstants
	{
		public const Int32 MinimumPort					= 0;
		/// <summary>
		/// 65535 is the largest value a 16-bit TCP port number can hold.
		/// </summary>
		public const Int32 MaximumPort					= 65535;
		public const Int32 MinimumBacklog				= 1;
		public const Int32 MaximumBacklog				= 100;

		public const Int32 MinimumStatusCode			= 100;
		public const Int32 MaximumStatusCode			= 999;

		public const Int32 MinimumThreadsCount			= 1;
		public const Int32 MaximumThreadsCount			= 9;

		public const Int32 MinimumQueueSize				= 1;
		public const Int32 MaximumQueueSize				= 100;
	}
}
