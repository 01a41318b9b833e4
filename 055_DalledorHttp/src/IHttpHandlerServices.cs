namespace Dalledor.Http
{
	using System;

	using Dalledor.Http.Content;

	/// <summary>
	/// Services available to HTTP request handlers.
	/// </summary>
	public interface IHttpHandlerServices
	{
		/// <summary>
		/// Gets content encoder selector.
		/// </summary>
		IContentEncoderSelector ContentEncoderSelector { get; }
		/// <summary>
		/// Gets content encoder selector supporting default content encoder only.
		/// </summary>
		IContentEncoderSelector ContentEncoderSelectorDefaultOnly { get; }
		/// <summary>
		/// Gets content serializer selector.
		/// </summary>
		IContentSerializerSelector ContentSerializerSelector { get; }

		/// <summary>
		/// Gets request filter of specified type.
		/// </summary>
		/// <param name="filterType">Filter type.</param>
		/// <returns>Request filter.</returns>
		IHttpRequestFilter GetFilter(Type filterType);
	}
}
