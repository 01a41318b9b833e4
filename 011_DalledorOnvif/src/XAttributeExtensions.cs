/*
 * Converts optional attributes to bool or int, falling back to the caller's default when the
 * attribute is missing.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal static class XAttributeExtensions
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool ToBool(this XAttribute attribute, bool @default = false)
		{
			if (attribute == null)
				return @default;

			return Parsers.ParseBoolNoThrow(attribute.Value, @default);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int ToInt32(this XAttribute attribute, int @default = 0)
		{
			// NumberStyles.Integer with invariant culture accepts a sign and surrounding
			// whitespace, so " -5 " gives -5. "5.0" or a value beyond Int32 gives the default
			// instead.
			if (attribute == null || !int.TryParse(attribute.Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var value))
				return @default;

			return value;
		}
	}
}
