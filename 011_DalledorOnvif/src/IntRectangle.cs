/*
 * Holds an immutable integer rectangle; Parse builds one from an XML element whose unqualified x,
 * y, width and height attributes must all be present.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif {
	public class IntRectangle {
		/// <summary>
		/// Each attribute is cast to int, so text such as "1.5" or "abc" throws FormatException
		/// instead of being rounded.
		/// </summary>
		internal static IntRectangle Parse(XElement element) {
			return new IntRectangle(
				(int)element.RequireAttribute(Schema.X),
				(int)element.RequireAttribute(Schema.Y),
				(int)element.RequireAttribute(Schema.Width),
				(int)element.RequireAttribute(Schema.Height));
		}

		public IntRectangle(int x, int y, int width, int height) {
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public int X { get; }
		public int Y { get; }
		public int Width { get; }
		public int Height { get; }

		private static class Schema {
			public static readonly XName X = XName.Get("x");
			public static readonly XName Y = XName.Get("y");
			public static readonly XName Width = XName.Get("width");
			public static readonly XName Height = XName.Get("height");
		}
	}
}
