/*
 * Normalizes plate text into a comparable form. Surrounding whitespace is trimmed, inner spaces
 * and tabs are removed, Cyrillic lookalike letters of either case are mapped to uppercase Latin,
 * and every other character is upper-cased. A new string is built only when some character
 * changes.
 */
using System;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using System.Collections.Generic;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public sealed class PlateNormalizer : IPlateNormalizer
    {
        private static readonly ILog Log = LogManager.GetLog(typeof (PlateNormalizer));

        // <c1, c2>  c1 - заменяемая буква, c2 - на что заменяем
        private static readonly IReadOnlyDictionary<char, char> _charSubstitutionTable
            = new Dictionary<char, char>
        {
            {'а', 'A'},
            {'в', 'B'},
            {'е', 'E'},
            {'к', 'K'},
            {'м', 'M'},
            {'н', 'H'},
            {'о', 'O'},
            {'р', 'P'},
            {'с', 'C'},
            {'т', 'T'},
            {'у', 'Y'},
            {'х', 'X'},
            {'А', 'A'},
            {'В', 'B'},
            {'Е', 'E'},
            {'К', 'K'},
            {'М', 'M'},
            {'Н', 'H'},
            {'О', 'O'},
            {'Р', 'P'},
            {'С', 'C'},
            {'Т', 'T'},
            {'У', 'Y'},
            {'Х', 'X'}

        };

        private static char SanitizeChar(char c)
        {
            char substituted;
            // Table hits already give uppercase Latin; every other character goes through
            // char.ToUpper with the current culture.
            if (!_charSubstitutionTable.TryGetValue(c, out substituted))
            {
                substituted = char.ToUpper(c);
            }

            return substituted;
        }

        public string Normalize([NotNull] string plate)
        {
            Verify.Argument.IsNotNull(plate, nameof(plate));

            plate = plate.Trim();
            // Only spaces and tabs are stripped inside the string; other inner whitespace, such as
            // line breaks, stays.
            plate = plate.Replace(" ", "").Replace("\t", "");
            // Remains null while nothing has changed, so input that is already normal is returned
            // without a copy.
            char[] sanitized = null;

            for (int i = 0; i < plate.Length; i++)
            {
                var c = plate[i];
                var sanitizedChar = SanitizeChar(c);
                if (c != sanitizedChar)
                {
                    if (sanitized == null)
                    {
                        // On the first change the unchanged prefix is copied, and from then on
                        // every character is written. Example: " ав 123 " with Cyrillic letters
                        // becomes "ав123" and then "AB123".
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
