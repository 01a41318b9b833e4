/*
 * Reads the pan-tilt and zoom movement states from a PTZ move status element.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
	public class PTZMoveStatus
	{
		private static class Schema
		{
			public static XName PanTilt = XName.Get("PanTilt", XmlNames.OnvifSchemaNamespace);
			public static XName Zoom = XName.Get("Zoom", XmlNames.OnvifSchemaNamespace);
		}

		internal static PTZMoveStatus Parse(XElement element)
		{
			// The string cast yields null when the child is missing, so ParseMoveStatus receives
			// null here rather than this line throwing.
			var panTilt = (string)element.Element(Schema.PanTilt);
			var zoom = (string)element.Element(Schema.Zoom);

			return new PTZMoveStatus(Parsers.ParseMoveStatus(panTilt), Parsers.ParseMoveStatus(zoom));
		}

		public PTZMoveStatus(MoveStatus panTilt, MoveStatus zoom)
		{
			PanTilt = panTilt;
			Zoom = zoom;
		}

		public MoveStatus PanTilt { get; }

		public MoveStatus Zoom { get; }
	}
}
