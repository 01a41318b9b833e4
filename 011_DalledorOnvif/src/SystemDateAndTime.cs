using System;

namespace Dalledor.Onvif
{
	/// <summary>
	/// Snapshot of the device clock settings. UTC and local times are stored separately, and
	/// nothing here checks that they agree.
	/// </summary>
	public class SystemDateAndTime
	{
		public SystemDateAndTime(
			SetDateTimeType type,
			bool daylightSavings,
			string timeZone,
			DateTime utcDateTime,
			DateTime localDateTime)
		{
			Type = type;
			DaylightSavings = daylightSavings;
			TimeZone = timeZone;
			UTCDateTime = utcDateTime;
			LocalDateTime = localDateTime;
		}

		public SetDateTimeType Type { get; }

		/// <summary>
		/// Indicates whether daylight savings is on or off
		/// </summary>
		public bool DaylightSavings { get; }

		/// <summary>
		/// Kept as the raw string; it is never parsed or validated.
		/// </summary>
		public string TimeZone { get; }

		/// <summary>
		/// Indicates the UTC time
		/// </summary>
		public DateTime UTCDateTime { get; }

		/// <summary>
		/// Indicates the local time in current timezone
		/// </summary>
		public DateTime LocalDateTime { get; }
	}
}
