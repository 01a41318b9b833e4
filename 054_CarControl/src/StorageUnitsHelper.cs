/*
 * Formats a byte count as a localized size string, picking the largest binary unit (a power of
 * 1024) that the value reaches. The static constructor builds the unit table in ascending order
 * and loads the assembly's locales; PickUnits scans that table from the top, and ToString divides
 * by the chosen unit and appends its localized name.
 */
using Dalledor.Localization;

namespace CarControl
{
	public static class StorageUnitsHelper
	{
		private static readonly Units Bytes;
		private static readonly Units Kilobytes;
		private static readonly Units Megabytes;
		private static readonly Units Gigabytes;
		private static readonly Units Terabytes;
		private static readonly Units Petabytes;

		/// <summary>
		/// Must stay in ascending order of Value, since PickUnits returns the first unit from the
		/// top that the value reaches.
		/// </summary>
		private static readonly Units[] KnownUnits;

		private static LocalizationScope LocalizationScope { get; }

		static StorageUnitsHelper()
		{
			LocalizationScope = new LocalizationScope("Automarshal.Framework.StorageUnits");

			Bytes = new Units(value: 1, displayName: new LocalizedString(LocalizationScope + "Bytes", "B"));
			Kilobytes = new Units(value: 1024, new LocalizedString(LocalizationScope + "Kilobytes", "KB"));
			Megabytes = new Units(value: 1024 * 1024, new LocalizedString(LocalizationScope + "Megabytes", "MB"));
			// 1024 * 1024 * 1024 still fits in int; the larger units need the L suffix so the
			// product is computed in long instead of overflowing int.
			Gigabytes = new Units(value: 1024 * 1024 * 1024, new LocalizedString(LocalizationScope + "Gigabytes", "GB"));
			Terabytes = new Units(value: 1024L * 1024 * 1024 * 1024, new LocalizedString(LocalizationScope + "Terabytes", "TB"));
			Petabytes = new Units(value: 1024L * 1024 * 1024 * 1024 * 1024, new LocalizedString(LocalizationScope + "Petabytes", "PB"));

			KnownUnits = new[] { Bytes, Kilobytes, Megabytes, Gigabytes, Terabytes, Petabytes };

			Locales.LoadFromAssembly(typeof(StorageUnitsHelper).Assembly);
		}

		private static Units PickUnits(long value)
		{
			// Index 0 (Bytes) is never tested; any value below 1024 falls through to Bytes.
			// Example: 1536 is below 1048576 but at least 1024, so Kilobytes is chosen.
			for (int i = KnownUnits.Length - 1; i > 0; i--)
			{
				if (value >= (KnownUnits[i].Value))
				{
					return KnownUnits[i];
				}
			}

			return Bytes;
		}

		public static string ToString(long value)
		{
			// Negative sizes show as a placeholder instead of a number.
			if (value < 0)
			{
				return "--";
			}

			Units units = PickUnits(value);
			var culture = Locale.Current.Culture;

			// Whole bytes print without decimals, e.g. 512 gives "512 B" with the fallback names.
			if (units == Bytes)
			{
				return string.Format(culture, "{0} {1}", value, units);
			}

			// Example: 1536 / 1024 = 1.5, shown as "1.5 KB"; the one-decimal pattern uses the
			// current culture's decimal separator.
			double sizeValue = (double)value / units.Value;
			return string.Format(culture, "{0:0.0} {1}", sizeValue, units);
		}

		private sealed class Units
		{
			public Units(long value, IStringSource displayName)
			{
				Value = value;
				DisplayName = displayName;
			}

			public long Value { get; }

			public IStringSource DisplayName { get; }

			public override string ToString()
			{
				return DisplayName.ToString();
			}
		}
	}
}
