namespace Dalledor.Http
{
	/// <summary>
	/// Request filtering pipeline.
	/// Collection of filters is passed to <see cref="IHttpRequestHandler.Handle"/> to process request before actually handling it.
	/// </summary>
	public interface IHttpRequestFilter
	{
		/// <summary>
		/// Processes incoming request.
		/// </summary>
		/// <param name="context">Request context.
		/// Must be not <c>null</c>.</param>
		/// <returns>Filter result.</returns>
		FilterResult Process(IHttpListenerContext context);
	}
}
