namespace Recar2.IXRINO
{
    /// <summary>
    /// Описание позиции на входном образе.
    /// </summary>
    internal struct TwoPos
    {
        /// <summary>
        /// Начальная позиция.
        /// </summary>
        public int Begin;

        /// <summary>
        /// Конечная позиция.
        /// </summary>
        public int End;

        /// <summary>
        /// Конструктор позиции.
        /// </summary>
        /// <param name="begin">Начальная позиция.</param>
        /// <param name="end">Конечная позиция.</param>
        public TwoPos(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        /// <summary>
        /// Поменять местами начальную и конечную позиции.
        /// </summary>
        public void Reverse()
        {
            // This is a struct, so calling Reverse on a copy, such as a list element or a readonly
            // field, leaves the original unchanged.
            var temp = Begin;
            Begin = End;
            End = temp;
        }
    }
}
