namespace Dalledor.Localization
{
	/// <summary>
	/// Looks a string of a scope up in the current locale.
	/// </summary>
	public static class LocalizationScopeExtensions
	{
		/// <summary>
		/// The string "Prefix.stringId" of the current locale; its id when no locale holds it.
		/// </summary>
		public static string GetLocalizedString(this LocalizationScope scope, string stringId)
		{
			Verify.Argument.IsNotNull(scope, nameof(scope));

			return Locale.Current.GetString(scope.GetFullStringId(stringId));
		}
	}
}
