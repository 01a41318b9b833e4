namespace Recar2.Algorithms
{
    /// <summary>
    /// Представление вертикального отрезка.
    /// </summary>
    public readonly struct VerticalLine
    {
        public readonly int X;
        public readonly int Y1;
        public readonly int Y2;

        /// <summary>
        /// Both ends count, so Y1 3 and Y2 7 give length 5.
        /// </summary>
        public int Length => Y2 - Y1 + 1;

        /// <summary>
        /// Создает новый экземпляр структуры VerticalLine.
        /// </summary>
        /// <param name="x">Координата x отрезка.</param>
        /// <param name="y1">Минимальная y-координата отрезка.</param>
        /// <param name="y2">Максимальная y-координата отрезка.</param>
        public VerticalLine(int x, int y1, int y2)
        {
            X = x;
            Y1 = y1;
            Y2 = y2;
        }

        public override string ToString() => $"X = {X}, Y = [{Y1}, {Y2}]";
    }
}
