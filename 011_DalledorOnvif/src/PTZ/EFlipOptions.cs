/*
 * Reads the E-Flip modes a device offers from an XML element, mapping the text of each Mode child
 * to an EFlipMode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
	public class EFlipOptions
	{
		private static class Schema
		{
			public static XName Mode = XName.Get("Mode", XmlNames.OnvifSchemaNamespace);
			public static XName Extension = XName.Get("Extension", XmlNames.OnvifSchemaNamespace);
		}

		private static EFlipMode ParseMode(XElement element)
		{
			switch ((string)element)
			{
				case "OFF": return EFlipMode.Off;
				case "ON": return EFlipMode.On;
				case "Extended": return EFlipMode.Extended;
				// Any text other than the three exact, case-sensitive strings throws
				// FormatException, which aborts the whole Parse call.
				default: throw new FormatException();
			}
		}

		internal static EFlipOptions Parse(XElement element)
		{
			var modes = new List<EFlipMode>();
			// Children with other names, such as Extension, are skipped, so an element with no
			// Mode children yields an empty list rather than null.
			foreach(var child in element.Elements())
			{
				if (child.Name == Schema.Mode)
					modes.Add(ParseMode(child));
			}

			return new EFlipOptions(modes);
		}

		public EFlipOptions(IReadOnlyList<EFlipMode> modes)
		{
			Modes = modes;
		}

		public IReadOnlyList<EFlipMode> Modes { get; }
	}
}
