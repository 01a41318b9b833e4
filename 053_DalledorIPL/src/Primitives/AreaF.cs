/*
 * An immutable four-cornered area stored as an array of corner points, with FullRect spanning 0 to
 * 1 on both axes. FromCrop insets every side by the same fraction. Equality and hashing compare
 * the corner arrays element by element and in order.
 */
using System.Linq;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    #region

    /// <summary>
    ///     Описывает 4-х угольный четырехугольник.
    /// </summary>
    /// <remarks>
    ///     Структура является иммутабельной.
    /// </remarks>
    public readonly struct AreaF
    {
        #region Static public members.

        /// <summary>
        /// Предоставляет полноразмерный прямоугольник.
        /// </summary>
        public static readonly AreaF FullRect = new AreaF(new PointF(0, 0), new PointF(1, 0), new PointF(1, 1), new PointF(0, 1));

        #endregion

        #region Static methods.

        public static AreaF FromCrop(float val)
        {
            Verify.Argument.IsInRange(0, val, 0.5, nameof(val));
            // Corners follow the same order as FullRect. For val 0.1 they are (0.1,0.1),
            // (0.9,0.1), (0.9,0.9) and (0.1,0.9), and val 0.5 collapses all four onto the centre
            // point.
            return new AreaF(new PointF(val, val), new PointF(1 - val, val), new PointF(1 - val, 1 - val), new PointF(val, 1 - val));
        }

        #endregion

        /// <summary>
        ///     Предоставляет точки угольного четырехугольника.
        /// </summary>
        public PointF[] Points { get; }

        #region	Equality.

        public bool Equals(AreaF other)
        {
            // A default AreaF has null Points, so two default values are equal here.
            if (ReferenceEquals(Points, other.Points))
            {
                return true;
            }

            if (Points == null || other.Points == null)
            {
                return false;
            }

            // The comparison depends on order, so the same corners listed from a different
            // starting corner are not equal.
            return Points.SequenceEqual(other.Points);
        }

        #endregion

        #region Object overrides.

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AreaF f && Equals(f);
        }

        public override int GetHashCode()
        {
            if (Points == null)
            {
                return 0;
            }

            int hash = 17;
            foreach (var point in Points)
            {
                // unchecked lets the 17/31 accumulation wrap on overflow instead of throwing in a
                // checked build. Equal sequences produce equal hashes, which keeps this consistent
                // with Equals.
                hash = unchecked(hash * 31 + point.GetHashCode());
            }

            return hash;
        }

        #endregion

        public AreaF(params PointF[] points)
        {
            Verify.Argument.IsNotNull(points, nameof(points));

            // The array is stored as given and not copied, so a caller that later changes its
            // elements also changes this area.
            Points = points;
        }
    }

    #endregion
}
