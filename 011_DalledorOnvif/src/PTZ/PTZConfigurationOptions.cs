/*
 * Parses a PTZ configuration options element into the supported spaces, a timeout range and
 * optional control-direction options. Spaces and PTZTimeout are mandatory: a missing one throws a
 * MessageFormatException from RequireElement before anything is built.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
	public class PTZConfigurationOptions
	{
		private static class Schema
		{
			public static readonly XName Spaces = XName.Get("Spaces", XmlNames.OnvifSchemaNamespace);
			public static readonly XName PTZTimeout = XName.Get("PTZTimeout", XmlNames.OnvifSchemaNamespace);
			public static readonly XName PTControlDirection = XName.Get("PTControlDirection", XmlNames.OnvifSchemaNamespace);
		}

		internal static PTZConfigurationOptions Parse(XElement element)
		{
			var spaces = element.RequireElement(Schema.Spaces);
			var ptzTimeout = element.RequireElement(Schema.PTZTimeout);
			// Unlike the two lookups above, this child may be absent, and then PTControlDirection
			// stays null.
			var ptControlDirection = element.Element(Schema.PTControlDirection);

			// The timeout element becomes a TimeSpan range through Parsers.ParseDurationRange, and
			// the spaces element is handed to PTZSpaces.Parse.
			return new PTZConfigurationOptions(
				PTZSpaces.Parse(spaces),
				Parsers.ParseDurationRange(ptzTimeout),
				ptControlDirection != null ? PTControlDirectionOptions.Parse(ptControlDirection) : null);
		}

		public PTZConfigurationOptions(
			PTZSpaces spaces,
			Range<System.TimeSpan> ptzTimeout,
			PTControlDirectionOptions ptControlDirection)
		{
			Spaces = spaces;
			PTZTimeout = ptzTimeout;
			PTControlDirection = ptControlDirection;
		}

		public PTZSpaces Spaces { get; }

		public Range<System.TimeSpan> PTZTimeout { get; }

		public PTControlDirectionOptions PTControlDirection { get; }
	}
}
