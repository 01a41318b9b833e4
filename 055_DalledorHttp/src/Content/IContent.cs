namespace Dalledor.Http.Content
{
	using Dalledor.Http;

	/// <summary>
	/// Static content sender.
	/// </summary>
	public interface IContent
	{
		/// <summary>
		/// Gets Content-Encoding header value.
		/// </summary>
		string ContentEncoding { get; }

		/// <summary>
		/// Gets content metadata.
		/// </summary>
		ContentMetadata ContentMetadata { get; }

		/// <summary>
		/// Sends headers to the response.
		/// </summary>
		/// <param name="response">Response to send to.</param>
		void SendHeaders(IHttpListenerResponse response);

		/// <summary>
		/// Sends content to the response.
		/// </summary>
		/// <param name="response">Response to send to.</param>
		void Send(IHttpListenerResponse response);
	}
}
