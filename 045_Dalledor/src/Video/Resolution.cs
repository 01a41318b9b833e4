/*
 * Width and height pair whose text form, such as 388x244, is read by Parse and written by
 * ToString.
 */
using System;

namespace Dalledor.Video
{
    public class Resolution
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public Resolution(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Преобразование строки формата 388x244 в разрешение.
        /// </summary>
        public static Resolution Parse(string src)
        {
            // "388x244" splits into 388 and 244; an upper-case X, a missing part or a non-number
            // makes this throw.
            string[] pieces = src.Split('x');
            return new Resolution(int.Parse(pieces[0]), int.Parse(pieces[1]));
        }

        public override string ToString() => $"{Width}x{Height}";
    }
}
