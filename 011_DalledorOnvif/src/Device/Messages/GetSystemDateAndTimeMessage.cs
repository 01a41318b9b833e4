/*
 * Builds the request for a device's system date and time and parses the reply into a
 * SystemDateAndTime. ParseResponse reads the required DateTimeType and DaylightSavings elements,
 * the optional time-zone string and the optional UTC and local date-times. Each date-time goes
 * through ParseDateTime. The nested Schema class holds the element names, and the response wrapper
 * and the date-time parts are in different namespaces.
 */
using System;
using System.Xml.Linq;
using static Dalledor.Onvif.XContainerExtensions;

namespace Dalledor.Onvif.Device.Messages;

internal static class GetSystemDateAndTimeMessage
{
	private static class Schema
	{
		public static readonly XName GetSystemDateAndTime = XName.Get("GetSystemDateAndTime", Namespaces.Devicewsdl);
		public static readonly XName GetSystemDateAndTimeResponse = XName.Get("GetSystemDateAndTimeResponse", Namespaces.Devicewsdl);

		public static readonly XName SystemDateAndTime = XName.Get("SystemDateAndTime", Namespaces.Devicewsdl);
		public static readonly XName DateTimeType = XName.Get("DateTimeType", Namespaces.Schema);
		public static readonly XName DaylightSavings = XName.Get("DaylightSavings", Namespaces.Schema);
		public static readonly XName TimeZone = XName.Get("TimeZone", Namespaces.Schema);
		public static readonly XName TZ = XName.Get("TZ", Namespaces.Schema);
		public static readonly XName UTCDateTime = XName.Get("UTCDateTime", Namespaces.Schema);
		public static readonly XName LocalDateTime = XName.Get("LocalDateTime", Namespaces.Schema);
		public static readonly XName Time = XName.Get("Time", Namespaces.Schema);
		public static readonly XName Hour = XName.Get("Hour", Namespaces.Schema);
		public static readonly XName Minute = XName.Get("Minute", Namespaces.Schema);
		public static readonly XName Second = XName.Get("Second", Namespaces.Schema);
		public static readonly XName Date = XName.Get("Date", Namespaces.Schema);
		public static readonly XName Year = XName.Get("Year", Namespaces.Schema);
		public static readonly XName Month = XName.Get("Month", Namespaces.Schema);
		public static readonly XName Day = XName.Get("Day", Namespaces.Schema);
	}

	/// <summary>
	/// Bounds a value to an inclusive range. For example, 60 with min 0 and max 59 gives 59, and -1
	/// gives 0.
	/// </summary>
	private static int Clamp(int value, int min, int max) =>
		value < min ? min : value > max ? max : value;

	/// <summary>
	/// When the element is absent, this returns default(DateTime), which is DateTime.MinValue with
	/// an unspecified kind. Otherwise all six parts are required, and the int casts throw
	/// FormatException on text that is not a number.
	/// </summary>
	private static DateTime ParseDateTime(XElement? dateTime, DateTimeKind kind)
	{
		if (dateTime is null)
			return default;

		var time = dateTime.RequireElement(Schema.Time);
		var hour = time.RequireElement(Schema.Hour);
		var minute = time.RequireElement(Schema.Minute);
		var second = time.RequireElement(Schema.Second);

		var date = dateTime.RequireElement(Schema.Date);
		var year = date.RequireElement(Schema.Year);
		var month = date.RequireElement(Schema.Month);
		var day = date.RequireElement(Schema.Day);

		// Only seconds are clamped, so a reported 23:59:60 becomes 23:59:59 instead of making the
		// DateTime constructor throw. Hours, minutes or dates out of range still throw
		// ArgumentOutOfRangeException.
		return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, Clamp((int)second, 0, 59), kind);
	}

	public static XDocument BuildRequest() =>
		Envelope.WrapRequest(new XElement(Schema.GetSystemDateAndTime, new XAttribute(XNamespace.Xmlns + "tds", Namespaces.Devicewsdl)));

	public static SystemDateAndTime ParseResponse(XDocument response)
	{
		var getSystemDateAndTimeResponse = Envelope.GetBody(response).RequireElement(Schema.GetSystemDateAndTimeResponse);
		var systemDateAndTime = getSystemDateAndTimeResponse.RequireElement(Schema.SystemDateAndTime);

		var dateTimeType = systemDateAndTime.RequireElement(Schema.DateTimeType);
		var daylightSavings = systemDateAndTime.RequireElement(Schema.DaylightSavings);
		// TimeZone may be absent, but when present it must contain TZ. The null-conditional call
		// skips that check when TimeZone is missing.
		var timeZone = systemDateAndTime.Element(Schema.TimeZone)?.RequireElement(Schema.TZ);
		var utcDateTime = systemDateAndTime.Element(Schema.UTCDateTime);
		var localDateTime = systemDateAndTime.Element(Schema.LocalDateTime);

		// Enum.TryParse matches member names case-sensitively and also accepts numeric text.
		if (!Enum.TryParse<SetDateTimeType>((string)dateTimeType, out var dateTimeTypeValue))
			throw new MessageFormatException("Unknown date/time type: " + (string)dateTimeType);

		// The UTC value is tagged DateTimeKind.Utc and the local value DateTimeKind.Unspecified,
		// so no zone conversion is implied for the local time.
		return new SystemDateAndTime(dateTimeTypeValue, (bool)daylightSavings, (string?)timeZone, ParseDateTime(utcDateTime, DateTimeKind.Utc), ParseDateTime(localDateTime, DateTimeKind.Unspecified));
	}
}
