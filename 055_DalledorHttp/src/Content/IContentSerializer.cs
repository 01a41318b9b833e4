namespace Dalledor.Http.Content
{
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Content serializer.
	/// </summary>
	public interface IContentSerializer
	{
		/// <summary>
		/// Gets serialized content mime type.
		/// </summary>
		MimeType ContentType { get; }

		/// <summary>
		/// Gets serialized content encoding.
		/// </summary>
		Encoding ContentEncoding { get; }

		/// <summary>
		/// Serializes entity into stream.
		/// </summary>
		/// <param name="outputStream">Stream to serialize to.</param>
		/// <param name="content">Entity to serialize.</param>
		void Serialize(Stream outputStream, object content);

		/// <summary>
		/// Deserializes entity from stream.
		/// </summary>
		/// <param name="inputStream">Stream to serialize from.</param>
		/// <param name="contentType">Entity type to deserialize.</param>
		/// <returns>Entity.</returns>
		object Deserialize(Stream inputStream, Type contentType);
	}
}
