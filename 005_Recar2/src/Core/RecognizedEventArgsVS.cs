/*
 * Event data pairing a recognition decision with a timestamp; neither value is checked.
 */
using System;
using Recar2.Algorithms;

namespace Recar2.Core {
	public class RecognizedEventArgsVS: EventArgs {

		public DateTime TimeStamp { get; }

		public Decision Decision { get; }


		public RecognizedEventArgsVS(Decision decision, DateTime timeStamp) {
			Decision = decision;
			TimeStamp = timeStamp;
		}
	}
}
