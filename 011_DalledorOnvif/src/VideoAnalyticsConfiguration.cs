/*
 * Returns null for a missing element and otherwise an empty object; no content of the element is
 * read.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class VideoAnalyticsConfiguration
	{
		internal static VideoAnalyticsConfiguration Parse(XElement configuration)
		{
			if (configuration is null)
				return null;

			return new VideoAnalyticsConfiguration();
		}
	}
}
