using System;
using Dalledor.Http.Net.Implementation;

namespace Dalledor.Http.Net
{
	/// <summary>
	/// Serves socket parameters.
	/// </summary>
	public class SocketParameters
	{
		/// <summary>
		/// Initializes a new instance of <see cref="SocketParameters" />.
		/// </summary>
		/// <param name="listenPort">
		/// The port that the HTTP service will listen to.
		/// </param>
		/// <param name="backlog">
		/// Maximal queue length defining how many connection requests could be held in a queue.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para>- or -</para>
		/// <paramref name="listenPort" /> is not within range between 0 and 65535.
		/// <para>- or -</para>
		/// <paramref name="backlog" /> is not within range between 1 and 100.
		/// </exception>
		public SocketParameters(int listenPort, int backlog)
		{
			// Port 0 and 65535 are both accepted.
			Verify.Argument.IsInRange(0, listenPort, ushort.MaxValue, "listenPort");
			// Backlog must lie between 1 and 100 inclusive, so 0 is rejected.
			Verify.Argument.IsInRange(HttpConstants.MinimumBacklog, backlog, HttpConstants.MaximumBacklog, "backlog");

			ListenPort = listenPort;
			Backlog = backlog;
		}

		/// <summary>
		/// Gets the port that the HTTP service will listen to.
		/// </summary>
		public int ListenPort
		{
			get;
		}

		/// <summary>
		/// Gets maximal queue length defining how many connection requests could be held in a queue.
		/// </summary>
		public int Backlog
		{
			get;
		}
	}
}
