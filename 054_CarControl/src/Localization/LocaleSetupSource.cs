/*
 * Pairs a source name, which must be non-blank, with a locale name that is stored without any
 * check.
 */
using Dalledor;
using Dalledor.Localization;



namespace CarControl.Localization
{
	public class LocaleSetupSource : ILocaleSetupSource
	{
		public LocaleSetupSource (string sourceName, string localeName)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(sourceName, nameof(sourceName));

			SourceName = sourceName;
			LocaleName = localeName;
		}


		public string SourceName { get; }

		public string LocaleName { get; }
	}
}
