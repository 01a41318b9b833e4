/*
 * Immutable set of five reconnection settings; the constructor rejects any timeout that is not
 * positive in milliseconds.
 */
using System;
using Dalledor;

namespace Recar2.Core {
	internal sealed class ReconnectionFeatureParameters {

		#region Construction

		/// <summary>
		/// Cyclic restarts off with a 10 minute period, stall reconnection on, a 10 second stall
		/// limit and 10 seconds between retries.
		/// </summary>
		public static ReconnectionFeatureParameters Defaults { get; } =
			new ReconnectionFeatureParameters(
				cyclicReconnection: false,
				cyclicReconnectionTimeout: TimeSpan.FromMinutes(10),
				reconnection: true,
				updateMatrixTimeout: TimeSpan.FromSeconds(10),
				reconnectionTimeout: TimeSpan.FromSeconds(10)
		);


		public ReconnectionFeatureParameters(bool cyclicReconnection, TimeSpan cyclicReconnectionTimeout, bool reconnection, TimeSpan updateMatrixTimeout,
			TimeSpan reconnectionTimeout){

			Verify.Argument.IsPositive(cyclicReconnectionTimeout.TotalMilliseconds, nameof(cyclicReconnectionTimeout));
			Verify.Argument.IsPositive(updateMatrixTimeout.TotalMilliseconds, nameof(updateMatrixTimeout));
			Verify.Argument.IsPositive(reconnectionTimeout.TotalMilliseconds, nameof(reconnectionTimeout));

			CyclicReconnection = cyclicReconnection;
			CyclicReconnectionTimeout = cyclicReconnectionTimeout;
			Reconnection = reconnection;
			UpdateMatrixTimeout = updateMatrixTimeout;
			ReconnectionTimeout = reconnectionTimeout;
		}

		#endregion


		public bool CyclicReconnection {
			get;
		}


		public TimeSpan CyclicReconnectionTimeout {
			get;
		}


		public bool Reconnection {
			get;
		}


		/// <summary>
		/// Longest gap between frames before the signal counts as lost; also the watch timer's
		/// period.
		/// </summary>
		public TimeSpan UpdateMatrixTimeout {
			get;
		}


		public TimeSpan ReconnectionTimeout {
			get;
		}
	}
}
