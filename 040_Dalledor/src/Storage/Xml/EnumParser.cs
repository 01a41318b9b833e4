using System;

namespace Dalledor.Storage.Xml
{
    /// <summary>
    /// The non-generic Enum.TryParse that .NET Framework 4.8 lacks: parses a name or a number of
    /// <paramref name="enumType"/> and returns false instead of throwing.
    /// </summary>
    internal static class EnumParser
    {
        public static bool TryParse(Type enumType, string value, out object result)
        {
            if (enumType is null || !enumType.IsEnum || string.IsNullOrWhiteSpace(value))
            {
                result = null;
                return false;
            }

            try
            {
                result = Enum.Parse(enumType, value);
                return true;
            }
            catch (ArgumentException)
            {
            }
            catch (OverflowException)
            {
            }

            result = null;
            return false;
        }
    }
}
