/*
 * Converts a value to a requested type, parsing strings itself with the invariant culture before
 * falling back to Convert.ChangeType. Strings aimed at primitive numeric types, date and time
 * types, IPAddress and the Dalledor.Primitives size, point and rectangle types get dedicated
 * parsing. Anything else goes through Convert.ChangeType. Every exception raised along the way is
 * swallowed and turned into a null result.
 */
using System;
using System.Globalization;
using System.Net;
using Dalledor.Primitives;

namespace Dalledor
{
    internal static class InternalUtility
    {
        /// <summary>
        /// Converts given value object to specified type using simple conversion.
        /// </summary>
        /// <param name="value">Object to convert.</param>
        /// <param name="type">Target type.</param>
        /// <returns></returns>
        /// <remarks>This version is different from <see cref="Convert.ChangeType"/> and tries to parse textual
        /// representation of the source value first. For additional types added corresponding to some XAML element types.</remarks>
        public static object ConvertEx(object value, Type type)
        {
            // A null input yields null for any target type, value types included.
            if (value == null) return null;
            // Only an exact runtime type match returns the input as is; a derived or
            // interface-compatible type still goes through conversion.
            if (value.GetType() == type) return value;
            try
            {
                if (value is string str)
                {
                    // The invariant culture keeps parsing independent of machine settings, so
                    // "1.5" parses as one and a half for Single and Double everywhere.
                    var cultureInfo = CultureInfo.InvariantCulture;
                    // Primitive types without a case here, such as Char, fall out of this block to
                    // Convert.ChangeType below.
                    if (type.IsPrimitive)
                    {
                        // Boolean.Parse accepts "True" or "False" in any letter case, with
                        // surrounding white space; "1" throws and so yields null.
                        if (type == typeof(bool))
                            return Boolean.Parse(str);
                        if (type == typeof(Byte))
                            return Byte.Parse(str, cultureInfo);
                        if (type == typeof(SByte))
                            return SByte.Parse(str, cultureInfo);
                        if (type == typeof(Int16))
                            return Int16.Parse(str, cultureInfo);
                        if (type == typeof(UInt16))
                            return UInt16.Parse(str, cultureInfo);
                        if (type == typeof(Int32))
                            return Int32.Parse(str, cultureInfo);
                        if (type == typeof(UInt32))
                            return UInt32.Parse(str, cultureInfo);
                        if (type == typeof(Int64))
                            return Int64.Parse(str, cultureInfo);
                        if (type == typeof(UInt64))
                            return UInt64.Parse(str, cultureInfo);
                        if (type == typeof(Single))
                            return Single.Parse(str, cultureInfo);
                        if (type == typeof(Double))
                            return Double.Parse(str, cultureInfo);
                    }
                    else
                    {
                        if (type == typeof(DateTime))
                            return DateTime.Parse(str, cultureInfo);
                        if (type == typeof(TimeSpan))
                            return TimeSpan.Parse(str, cultureInfo);
                        if (type == typeof(DateTimeOffset))
                            return DateTimeOffset.Parse(str, cultureInfo);
                        if (type == typeof(IPAddress))
                            return IPAddress.Parse(str);
                        // Composite types use ';' as the separator, in constructor argument order:
                        // "10;20" becomes Size(10, 20). Fewer parts than needed throw
                        // IndexOutOfRangeException, which is caught below; extra parts are
                        // ignored.
                        if (type == typeof(Size))
                        {
                            var a = str.Split(';');
                            return new Size(Int32.Parse(a[0], cultureInfo), Int32.Parse(a[1], cultureInfo));
                        }
                        if (type == typeof(SizeF))
                        {
                            var a = str.Split(';');
                            return new SizeF(Single.Parse(a[0], cultureInfo), Single.Parse(a[1], cultureInfo));
                        }
                        if (type == typeof(Point))
                        {
                            var a = str.Split(';');
                            return new Point(Int32.Parse(a[0], cultureInfo), Int32.Parse(a[1], cultureInfo));
                        }
                        if (type == typeof(PointF))
                        {
                            var a = str.Split(';');
                            return new PointF(Single.Parse(a[0], cultureInfo), Single.Parse(a[1], cultureInfo));
                        }
                        // Rectangle needs four parts, e.g. "0;0;100;50" passes 0, 0, 100 and 50 to
                        // the constructor in that order.
                        if (type == typeof(Rectangle))
                        {
                            var a = str.Split(';');
                            return new Rectangle(
                                Int32.Parse(a[0], cultureInfo),
                                Int32.Parse(a[1], cultureInfo),
                                Int32.Parse(a[2], cultureInfo),
                                Int32.Parse(a[3], cultureInfo));
                        }
                        if (type == typeof(RectangleF))
                        {
                            var a = str.Split(';');
                            return new RectangleF(
                                Single.Parse(a[0], cultureInfo),
                                Single.Parse(a[1], cultureInfo),
                                Single.Parse(a[2], cultureInfo),
                                Single.Parse(a[3], cultureInfo));
                        }
                    }
                    // Strings for other types, Decimal included, are converted by
                    // Convert.ChangeType, which gets no format provider here.
                    return Convert.ChangeType(str, type);
                }
                // Non-string inputs skip all custom parsing, e.g. an Int32 going to Int64 goes
                // straight to Convert.ChangeType.
                return Convert.ChangeType(value, type);
            }
            catch
            {
                // Format, overflow, missing-part and unsupported-conversion failures all end here,
                // so callers cannot tell a failed conversion from a null input.
                return null;
            }
        }
    }
}
