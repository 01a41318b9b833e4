namespace Dalledor.Geometry.Algorithms {
    /// <summary>
    /// Интерфейс поиска точек на сфере.
    /// </summary>
    public interface IPointSphereIndexer {
        /// <summary>
        /// Описывающей точки сфера.
        /// </summary>
        Surface Sphere { get; }

        /// <summary>
        /// Доступ к точкам. Индекс i-го массива соответствует единичной окрестности сферических координат.
        /// </summary>
        /// <param name="index">Индекс окрестности, т.е. такой математический объект [index, index+1[</param>
        /// <returns>Массив точек, попавших в данную окрестность сферы.</returns>
        int[] this[int index] { get; set; }

        /// <summary>
        /// Доступ к точкам сферы по индексу окрестности угла.
        /// </summary>
        /// <param name="angle">Индекс окрестности угла, в такой точке [angle, angle+1[</param>
        /// <returns>Массив точек, попавших в данную окрестность сферы.</returns>
        int[] this[double angle] { get; set; }

        /// <summary>
        /// Метод получения точек сферы, попавщих в окрестность углов.
        /// </summary>
        /// <param name="angle1">Минимальное значение окрестности полярного угла.</param>
        /// <param name="angle2">Максимальное значение окрестности полярного угла</param>
        /// <returns>Массив точек сферы, попавших в окрестность.</returns>
        int[] GetPoints(double angle1, double angle2);
    }
}
