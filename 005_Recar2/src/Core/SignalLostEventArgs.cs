/*
 * Event arguments that carry one timestamp, which is set at construction and read-only afterwards.
 */
using System;

namespace Recar2.Core {
	public class SignalLostEventArgs
		: EventArgs
	{
		public DateTime LastFrameTimestamp { get; }

		public SignalLostEventArgs(DateTime lastFrameTimestamp) {
			LastFrameTimestamp = lastFrameTimestamp;
		}
	}
}
