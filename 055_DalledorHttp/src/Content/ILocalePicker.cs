namespace Dalledor.Http.Content
{
	/// <summary>
	/// Decides which <see cref="ILocale"/> to use for given request.
	/// </summary>
	public interface ILocalePicker
	{
		/// <summary>
		/// Picks locale for request.
		/// </summary>
		/// <param name="context">Request context.</param>
		/// <returns>Selected locale.</returns>
		ILocale PickLocale(IHttpListenerContext context);
	}
}
