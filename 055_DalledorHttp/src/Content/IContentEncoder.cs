namespace Dalledor.Http.Content
{
	using System.IO;

	/// <summary>
	/// Content encoder.
	/// Wraps content streams with decorator streams compressing or decompressing content.
	/// </summary>
	public interface IContentEncoder
	{
		/// <summary>
		/// Gets identifier of output content encoding.
		/// </summary>
		string ContentEncoding { get; }

		/// <summary>
		/// Wraps input stream decompressing its content before reading if necessary.
		/// </summary>
		/// <param name="inputStream">Input stream.</param>
		/// <returns>Decorated input stream.</returns>
		Stream WrapInputStream(Stream inputStream);

		/// <summary>
		/// Wraps output stream compressing its content before writing if necessary.
		/// </summary>
		/// <param name="outputStream">Output stream.</param>
		/// <returns>Decorated output stream.</returns>
		Stream WrapOutputStream(Stream outputStream);
	}
}
