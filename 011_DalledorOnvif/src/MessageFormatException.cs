/*
 * Reports a received message that lacks required content, as Parsers.ParseVersion does for absent
 * Major or Minor elements.
 */
using System;
using System.Runtime.Serialization;

namespace Dalledor.Onvif {
	[Serializable]
	public class MessageFormatException : Exception {
		public MessageFormatException()
			: base() {

		}

		public MessageFormatException(string message)
			: base(message) {

		}

		public MessageFormatException(string message, Exception inner)
			: base(message, inner) {

		}

		/// <summary>
		/// Rebuilds the exception from serialized data.
		/// </summary>
		protected MessageFormatException(SerializationInfo info, StreamingContext context)
			: base(info, context) {

		}
	}
}
