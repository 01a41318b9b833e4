/*
 * Converts plate text by replacing uppercase Latin letters with their Cyrillic lookalikes and
 * upper-casing every other character. The string is trimmed first, and a new string is built only
 * if some character changes.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public class LatinToCyrilicConverter : IPlateCharConverter
    {
        // <c1, c2>  c1 - заменяемая буква, c2 - на что заменяем
        private static readonly IReadOnlyDictionary<char, char> _charConversionTable
            = new Dictionary<char, char>
        {
            {'A', 'А'},
            {'B', 'В'},
            {'E', 'Е'},
            {'K', 'К'},
            {'M', 'М'},
            {'H', 'Н'},
            {'O', 'О'},
            {'P', 'Р'},
            {'C', 'С'},
            {'T', 'Т'},
            {'Y', 'У'},
            {'X', 'Х'}

        };
        private static readonly ILog Log = LogManager.GetLog(typeof (PlateNormalizer));

        private static char ChangeCharEncoding(char c)
        {
            char converted;
            // The table is consulted before upper-casing, so only uppercase Latin keys are
            // converted; a lowercase 'a' becomes Latin 'A', not Cyrillic.
            if (!_charConversionTable.TryGetValue(c, out converted))
            {
                // char.ToUpper uses the current culture.
                converted = char.ToUpper(c);
            }

            return converted;
        }

        public string Convert([NotNull] string plate)
        {
            Verify.Argument.IsNotNull(plate, nameof(plate));

            // Only leading and trailing whitespace is removed; inner spaces stay, unlike in the
            // plate normalizer.
            plate = plate.Trim();
            // Stays null while no character has changed, so unchanged input is returned as the
            // trimmed string without copying.
            char[] sanitized = null;

            for (int i = 0; i < plate.Length; i++)
            {
                var c = plate[i];
                var sanitizedChar = ChangeCharEncoding(c);
                if (c != sanitizedChar)
                {
                    if (sanitized == null)
                    {
                        // At the first changed character, the array is allocated and the unchanged
                        // prefix copied in; every later character is then written, changed or not.
                        sanitized = new char[plate.Length];
                        plate.CopyTo(0, sanitized, 0, i);
                    }

                    sanitized[i] = sanitizedChar;
                }
                else if (sanitized != null)
                {
                    sanitized[i] = sanitizedChar;
                }
            }

            return sanitized == null ? plate : new string(sanitized);
        }
    }
}
