namespace Dalledor.Http.Content
{
	using System.Collections.Generic;

	/// <summary>
	/// Content encoder selector.
	/// Selects appropriate content encoders for input and output streams of HTTP requests.
	/// Fails in case if appropriate content encoder does not exist.
	/// </summary>
	public interface IContentEncoderSelector
	{
		/// <summary>
		/// Gets default content encoder.
		/// Default encoder is always expected to present in <see cref="ContentEncoders"/>.
		/// </summary>
		IContentEncoder DefaultContentEncoder { get; }

		/// <summary>
		/// Gets an enumeration of all supported content encoders.
		/// </summary>
		IEnumerable<IContentEncoder> ContentEncoders { get; }

		/// <summary>
		/// Selects content encoder for input stream of the request.
		/// This method never returns <c>null</c>.
		/// Result is either default content encoder or a content encoder that is specified in the request.
		/// Fails if specified content encoder is not supported by the service.
		/// </summary>
		/// <param name="request">Http request.</param>
		/// <returns>Content encoder for the input stream of the request.</returns>
		IContentEncoder SelectInputDecoder(IHttpListenerRequest request);

		/// <summary>
		/// Selects content encoder for output stream of the request.
		/// This method never returns <c>null</c>.
		/// Result is either default content encoder or a content encoder that is preffered by the client.
		/// Fails if specified content encoder is not supported by the service.
		/// </summary>
		/// <param name="request">Http request.</param>
		/// <returns>Content encoder for the output stream of the request.</returns>
		IContentEncoder SelectOutputEncoder(IHttpListenerRequest request);
	}
}
