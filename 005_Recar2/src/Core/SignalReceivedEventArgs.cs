/*
 * Immutable event data holding a single DateTime, set once through the constructor.
 */
using System;

namespace Recar2.Core {
	public class SignalReceivedEventArgs: EventArgs {

		public DateTime ReceivedFrameTimestamp {
			get;
		}


		public SignalReceivedEventArgs(DateTime receivedFrameTimestamp) {
			ReceivedFrameTimestamp = receivedFrameTimestamp;
		}
	}
}
