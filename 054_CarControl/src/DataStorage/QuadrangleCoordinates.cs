namespace CarControl.DataStorage
{
    /// <summary>
    /// Координаты четырехугольной области.
    /// </summary>
    public sealed class QuadrangleCoordinates : IQuadrangleCoordinates
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="QuadrangleCoordinates"/>.
        /// </summary>
        /// <param name="x0">Координата X первой точки четырехугольника.</param>
        /// <param name="y0">Координата Y первой точки четырехугольника.</param>
        /// <param name="x1">Координата X второй точки четырехугольника.</param>
        /// <param name="y1">Координата Y второй точки четырехугольника.</param>
        /// <param name="x2">Координата X третьей точки четырехугольника.</param>
        /// <param name="y2">Координата Y третьей точки четырехугольника.</param>
        /// <param name="x3">Координата X четвертой точки четырехугольника.</param>
        /// <param name="y3">Координата Y четвертой точки четырехугольника.</param>
        public QuadrangleCoordinates(int x0, int y0, int x1, int y1, int x2, int y2, int x3, int y3)
        {
            // The four points are stored in the order given; nothing here checks that they form a
            // convex or non-overlapping quadrangle.
            X0 = x0;
            Y0 = y0;
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            X3 = x3;
            Y3 = y3;
        }

        /// <summary>
        /// Empty is one shared instance with every coordinate zero; because the class is immutable,
        /// sharing it does no harm.
        /// </summary>
        public static QuadrangleCoordinates Empty { get; } = new QuadrangleCoordinates(
            0, 0, 0, 0, 0, 0, 0, 0);

        /// <summary>
        /// Координата X первой точки четырехугольника.
        /// </summary>
        public int X0 { get; }

        /// <summary>
        /// Координата Y первой точки четырехугольника.
        /// </summary>
        public int Y0 { get; }

        /// <summary>
        /// Координата X второй точки четырехугольника.
        /// </summary>
        public int X1 { get; }

        /// <summary>
        /// Координата Y второй точки четырехугольника.
        /// </summary>
        public int Y1 { get; }

        /// <summary>
        /// Координата X третьей точки четырехугольника.
        /// </summary>
        public int X2 { get; }

        /// <summary>
        /// Координата Y третьей точки четырехугольника.
        /// </summary>
        public int Y2 { get; }

        /// <summary>
        /// Координата X четвертой точки четырехугольника.
        /// </summary>
        public int X3 { get; }

        /// <summary>
        /// Координата Y четвертой точки четырехугольника.
        /// </summary>
        public int Y3 { get; }
    }
}
