namespace Dalledor.Http.Content
{
	using System.Collections.Generic;

	/// <summary>
	/// Manager of locales.
	/// </summary>
	public interface ILocaleRepository
	{
		/// <summary>
		/// Gets available locales.
		/// </summary>
		IEnumerable<ILocale> Locales { get; }

		/// <summary>
		/// Gets default locale that is picked if locale is not specified.
		/// </summary>
		ILocale DefaultLocale { get; }

		/// <summary>
		/// Gets locale by identifier.
		/// If locale does not exist, <c>NULL</c> is returned.
		/// </summary>
		/// <param name="id">Locale identifier.</param>
		/// <returns>Locale or <c>NULL</c> if it is not found.</returns>
		ILocale TryGetLocale(string id);
	}
}
