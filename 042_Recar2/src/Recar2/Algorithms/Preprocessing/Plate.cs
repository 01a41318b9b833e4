using Dalledor;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms.Preprocessing
{
    /// <summary>
    /// A recognized plate: its number, stencil name and corner points.
    /// </summary>
    public class Plate
    {
        /// <summary>
        /// Represents undefined plate.
        /// </summary>
        public static readonly Plate Undefined = new Plate(null, null, null);


        private readonly string _number;


        public Plate(string number, string stencil, Point[] bounds)
        {
            _number = number;
            Stencil = stencil;
            Bounds = bounds;
        }


        /// <summary>
        /// Undefined plates show "-", so the comparer still gets a non-empty number.
        /// </summary>
        public string Number => IsUndefined ? "-" : _number;


        /// <summary>
        /// Gets the name of the stencil.
        /// </summary>
        public string Stencil { get; }


        /// <summary>
        /// Gets the four-point bounds of the plate, it they were detected (<i>null</i> otherwise).
        /// </summary>
        [CanBeNull]
        public Point[] Bounds { get; }


        /// <summary>
        /// A null, empty or whitespace-only number makes the plate undefined.
        /// </summary>
        public bool IsUndefined => string.IsNullOrWhiteSpace(_number);


        /// <summary>
        /// Converts three- or four-point bounds to the bounding rectangle.
        /// </summary>
        public static Rectangle ToBoundedRectangle(Point[] points)
        {
            // Null or empty input gives an empty rectangle.
            if (points is null || points.Length == 0)
            {
                return default;
            }

            int left = points[0].X;
            int top = points[0].Y;
            int right = points[0].X;
            int bottom = points[0].Y;

            for (int i = 1; i < points.Length; i++)
            {
                Point p = points[i];

                if (p.X < left)
                    left = p.X;
                if (p.Y < top)
                    top = p.Y;
                if (p.X > right)
                    right = p.X;
                if (p.Y > bottom)
                    bottom = p.Y;
            }

            // Example: points (5,2), (1,7) and (3,4) give left 1, top 2, right 5, bottom 7.
            return Rectangle.FromLTRB(left, top, right, bottom);
        }


        public override string ToString()
        {
            return $"{Number} {Stencil}, {ToBoundedRectangle(Bounds)}";
        }
    }
}
