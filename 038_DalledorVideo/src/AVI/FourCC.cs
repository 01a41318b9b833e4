/*
 * Converts four-character codes to and from 32-bit integers, with the first character in the
 * lowest byte, and compares a code with text padded by spaces to four characters.
 */
using System;
using System.Text;

namespace Dalledor.Video.AVI
{
    public static class FourCC
    {
        private const int FOURCC_LENGHT = 4;

        public static bool IsEqualFourCC(this uint code, string mmio)
        {
            // Padding lets a three-letter name such as "avi" match a code ending in a space; the
            // comparison ignores case, and text longer than four characters never matches.
            return ToText(code).Equals(mmio.PadRight(FOURCC_LENGHT),
                   StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Представляет текст как код FourCC.
        /// </summary>
        /// <param name="code">Текст из 4-х символов.</param>
        public static uint FromText(string code)
        {
            if (code.Length != FOURCC_LENGHT)
                throw new ArgumentException("Строка FourCC должна содержать 4 символа.");
            byte[] buf = Encoding.ASCII.GetBytes(code.ToCharArray());
            long result = 0, multiplier = 1;
            foreach (byte item in buf)
            {
                // Each byte is weighted by 256 to its position, so "RIFF" gives 0x46464952.
                result += multiplier * item;
                multiplier *= 256;
            }
            return (uint)result;
        }

        /// <summary>
        /// Преобразует код FourCC в текст.
        /// </summary>
        /// <param name="code">Код FourCC.</param>
        public static string ToText(uint code)
        {
            byte[] buf = new byte[FOURCC_LENGHT];
            for (int index = 0; index < buf.Length; index++)
            {
                // Low byte first, the reverse of FromText.
                buf[index] = (byte)(code % 256U); code /= 256U;
            }
            return new string(Encoding.ASCII.GetChars(buf));
        }
    }
}
