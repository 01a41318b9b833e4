using System;
using Dalledor;
using Dalledor.Localization;

namespace Recar2.Models
{
	/// <summary>
	/// Holds the three ISO 3166-1 code forms of a model's country. All three are required.
	/// </summary>
	public sealed class CountryNameCodes
	{
		/// <summary>
		/// Two‑letter country codes as defined in ISO 3166‑1 (ISO3166_1_Alpha2).
		/// </summary>
		[NotNull]
		public String ISO3166_1_Alpha2 { get; }

		/// <summary>
		/// Three‑letter country codes as defined in ISO 3166‑1 (ISO3166_1_Alpha3).
		/// </summary>
		[NotNull]
		public String ISO3166_1_Alpha3 { get; }

		/// <summary>
		/// Three‑digit numeric country codes as defined in ISO 3166‑1 (ISO3166_1_Numeric).
		/// </summary>
		[NotNull]
		public String ISO3166_1_Numeric { get; }

		public CountryNameCodes([NotNull] String ISO3166_1_Alpha2,
								[NotNull] String ISO3166_1_Alpha3,
								[NotNull] String ISO3166_1_Numeric)
		{
			// Only null and whitespace are rejected. Length and format are not checked, so "R" or
			// "12" would be accepted.
			Verify.Argument.IsNeitherNullNorWhitespace(ISO3166_1_Alpha2, nameof(ISO3166_1_Alpha2));
			Verify.Argument.IsNeitherNullNorWhitespace(ISO3166_1_Alpha3, nameof(ISO3166_1_Alpha3));
			Verify.Argument.IsNeitherNullNorWhitespace(ISO3166_1_Numeric, nameof(ISO3166_1_Numeric));

			this.ISO3166_1_Alpha2 = ISO3166_1_Alpha2;
			this.ISO3166_1_Alpha3 = ISO3166_1_Alpha3;
			this.ISO3166_1_Numeric = ISO3166_1_Numeric;
		}
	}
}
