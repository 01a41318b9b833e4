/*
 * Holds four integer ranges limiting a rectangle's x, y, width and height;
 * Parsers.ParseIntRectangleRange fills it from four required range elements.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Onvif {
	public class IntRectangleRange {
		public IntRectangleRange(
				Range<int> xRange,
				Range<int> yRange,
				Range<int> widthRange,
				Range<int> heightRange) {

			XRange = xRange;
			YRange = yRange;
			WidthRange = widthRange;
			HeightRange = heightRange;
		}

		public Range<int> XRange { get; }
		public Range<int> YRange { get; }
		public Range<int> WidthRange { get; }
		public Range<int> HeightRange { get; }
	}
}
