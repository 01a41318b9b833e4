namespace Dalledor.Http.Content
{
	using System;
	using System.IO;

	/// <summary>
	/// Content data stream and its metadata.
	/// </summary>
	public interface IContentStream : IDisposable
	{
		/// <summary>
		/// Gets content metadata.
		/// </summary>
		ContentMetadata Metadata { get; }

		/// <summary>
		/// Gets content stream.
		/// </summary>
		Stream DataStream { get; }
	}
}
