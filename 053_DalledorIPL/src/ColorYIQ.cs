using System;
using System.Runtime.CompilerServices;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    /// <summary>
    ///     Цвет, определенный в YIQ пространстве.
    /// </summary>
    internal struct ColorYIQ
    {
        /// <summary>
        /// Отвечает за яркость цвета. Принимает значения от 0 до 255.
        /// </summary>
        public byte Y;
        /// <summary>
        /// Относится к оранжево-синей гамме цветов.
        /// </summary>
        public double I;
        /// <summary>
        /// Относится к пурпурно-зеленой гамме цветов.
        /// </summary>
        public double Q;

        /// <summary>
        ///     Инициализирует новый экземпляр структуры <see cref="ColorYIQ" />.
        /// </summary>
        /// <param name="y">Величина яркости цвета.</param>
        /// <param name="i">Величина оранжево-синей гаммы цвета.</param>
        /// <param name="q">Величина пурпурно-зеленой гаммы цвета.</param>
        public ColorYIQ(byte y, double i, double q)
        {
            Y = y;
            I = i;
            Q = q;
        }

        /// <summary>
        ///     Преобразует цвет в пространтсве RGB в YIQ пространства.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator ColorYIQ(Color24 color)
        {
            // Y is rounded to a byte; the weights sum to 1, so it stays within 0..255. White (255,
            // 255, 255) gives Y 255, I 0, Q 0.
            var Y = Convert.ToByte(0.299 * color.R + 0.587 * color.G + 0.114 * color.B);
            var I = 0.596 * color.R - 0.274 * color.G - 0.322 * color.B;
            var Q = 0.211 * color.R - 0.522 * color.G + 0.311 * color.B;
            return new ColorYIQ(Y, I, Q);
        }

        /// <summary>
        ///     Преобразует цвет в YIQ пространтсве RGB пространства.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator Color24(ColorYIQ color)
        {
            // Each channel is clamped to 0..255 and truncated, not rounded, so a round trip can
            // lower a channel by one.
            var r = color.Y + 0.956 * color.I + 0.621 * color.Q;
            var g = color.Y - 0.272 * color.I - 0.647 * color.Q;
            var b = color.Y - 1.106 * color.I + 1.703 * color.Q;
            byte R, G, B;
            if (r <= 0) R = 0; else if (r >= 255) R = 255; else R = (byte)r;
            if (g <= 0) G = 0; else if (g >= 255) G = 255; else G = (byte)g;
            if (b <= 0) B = 0; else if (b >= 255) B = 255; else B = (byte)b;
            return new Color24(R, G, B);
        }
    }
}
