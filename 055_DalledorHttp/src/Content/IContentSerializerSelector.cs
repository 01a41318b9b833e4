namespace Dalledor.Http.Content
{
	using System.Collections.Generic;

	/// <summary>
	/// Content serializer selector.
	/// </summary>
	public interface IContentSerializerSelector
	{
		/// <summary>
		/// Gets ordered list of supported content serializers.
		/// </summary>
		IReadOnlyList<IContentSerializer> Serializers { get; }

		/// <summary>
		/// Selects serializer corresponding to incoming entity.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <returns>Serializer.</returns>
		IContentSerializer SelectForInput(IHttpListenerRequest request);

		/// <summary>
		/// Selects serializer corresponding to preferred response entity.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <returns>Serializer.</returns>
		IContentSerializer SelectForOutput(IHttpListenerRequest request);
	}
}
