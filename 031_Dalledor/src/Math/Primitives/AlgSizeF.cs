/*
 * A mutable float width and height pair that converts explicitly to and from the
 * Dalledor.Primitives SizeF and Size types. It also converts implicitly to and from AlgVector2F,
 * which lets sizes take part in vector arithmetic such as the AlgLineF scaling operators and
 * AlgRectangleF.GetCenter.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Math.Primitives
{
    public struct AlgSizeF
    {
        /// <summary>
        /// The Width.
        /// </summary>
        public float Width;
        /// <summary>
        /// The Height.
        /// </summary>
        public float Height;

        public AlgSizeF(float width, float height)
        {
            this.Width = width;
            this.Height = height;
        }

        public static explicit operator AlgSizeF(Dalledor.Primitives.SizeF size)
        {
            return new AlgSizeF(size.Width, size.Height);
        }
        public static explicit operator Dalledor.Primitives.SizeF(AlgSizeF size)
        {
            return new Dalledor.Primitives.SizeF(size.Width, size.Height);
        }

        public static explicit operator AlgSizeF(Dalledor.Primitives.Size size)
        {
            return new AlgSizeF(size.Width, size.Height);
        }

        public static explicit operator Dalledor.Primitives.Size(AlgSizeF size)
        {
            // Truncates toward zero, so 3.9 by 2.1 becomes 3 by 2.
            return new Dalledor.Primitives.Size((int)size.Width, (int)size.Height);
        }

        public static implicit operator AlgSizeF(AlgVector2F algVector)
        {
            // Value1 becomes Width and Value2 becomes Height.
            return new AlgSizeF(algVector.Value1, algVector.Value2);
        }

        public static implicit operator AlgVector2F(AlgSizeF size)
        {
            return new AlgVector2F(size.Width, size.Height);
        }
    }
}
