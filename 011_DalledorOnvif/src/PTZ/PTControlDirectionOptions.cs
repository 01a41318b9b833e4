/*
 * Holds the optional E-Flip and Reverse option sets read from a pan-tilt control direction
 * element.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
	public class PTControlDirectionOptions
	{
		private static class Schema
		{
			public static readonly XName EFlip = XName.Get("EFlip", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Reverse = XName.Get("Reverse", XmlNames.OnvifSchemaNamespace);
		}

		internal static PTControlDirectionOptions Parse(XElement element)
		{
			// Element returns only the first matching child, and a missing child leaves the
			// matching property null instead of throwing, so callers must null-check EFlip and
			// Reverse.
			var eflip = element.Element(Schema.EFlip);
			var reverse = element.Element(Schema.Reverse);

			return new PTControlDirectionOptions(
				eflip is not null ? EFlipOptions.Parse(eflip) : null,
				reverse is not null ? ReverseOptions.Parse(reverse) : null);
		}

		public PTControlDirectionOptions(
			EFlipOptions eFlip,
			ReverseOptions reverse)
		{
			EFlip = eFlip;
			Reverse = reverse;
		}

		public EFlipOptions EFlip { get; }

		public ReverseOptions Reverse { get; }
	}
}
