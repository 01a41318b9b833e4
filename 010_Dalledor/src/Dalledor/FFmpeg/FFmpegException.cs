using System;
using System.Runtime.Serialization;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Exception that might be thrown during work with native code.
	/// </summary>
	[Serializable]
	public class FFmpegException : Exception
	{
		/// <inheritdoc/>
		public FFmpegException()
		{ }

		/// <inheritdoc/>
		public FFmpegException(String message)
			: base(message)
		{ }

		/// <inheritdoc/>
		public FFmpegException(String message, Exception inner)
			: base(message, inner)
		{ }

		/// <inheritdoc/>
		protected FFmpegException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
