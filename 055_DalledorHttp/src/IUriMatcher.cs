namespace Dalledor.Http
{
	using System;

	/// <summary>
	/// URI matcher.
	/// </summary>
	public interface IUriMatcher
	{
		/// <summary>
		/// Determines whether URI matches.
		/// </summary>
		/// <param name="uri">Argument URI.</param>
		/// <returns>Whether matches.</returns>
		Boolean Matches(Uri uri);
	}
}
