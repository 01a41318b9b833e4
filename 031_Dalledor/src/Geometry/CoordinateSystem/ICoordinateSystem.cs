namespace Dalledor.Geometry.CoordinateSystem {
    using Geometry.ND;
    using Algebra.Matrix;

    /// <summary>
    /// Factory for points and vectors bound to this coordinate system, with Dimension as its
    /// coordinate count. Nothing in the contract itself ties the length of the passed arrays or
    /// columns to Dimension; that is left to implementations.
    /// </summary>
    public interface ICoordinateSystem {
        /// <summary>
        /// Размерность системы координат.
        /// </summary>
        int Dimension { get; }

        /// <summary>
        /// Создать точку, связанную с данной системой координат.
        /// </summary>
        /// <returns>Точка в текущей системе координат.</returns>
        IPointNd CreatePoint();

        /// <summary>
        /// Создание точки заданной размерности связанную с текущей системой координат.
        /// </summary>
        /// <param name="p">Масстив значений координат точки.</param>
        /// <returns>Точка в текущей системе координат.</returns>
        IPointNd CreatePoint(double[] p);

        /// <summary>
        /// Создать точку на основе значений столбца координат.
        /// </summary>
        /// <param name="p">Столбец значений координат точки.</param>
        /// <returns>точка в системе координат</returns>
        IPointNd CreatePoint(Column p);

        /// <summary>
        /// Создать математический вектор, связанный с системой координат текущего пространства.
        /// </summary>
        /// <returns>Вектор в текущей системе координат.</returns>
        IVectorNd CreateVector();

        /// <summary>
        /// Создание вектора заданной размерности, связанную с текущей системой координат.
        /// </summary>
        /// <param name="v">Значения координат вектора.</param>
        /// <returns>Вектор в текущей системе координат.</returns>
        IVectorNd CreateVector(double[] v);

        /// <summary>
        /// Создать вектор в текущей системе координат.
        /// </summary>
        /// <param name="v">Значения координат вектора.</param>
        /// <returns>Вектор</returns>
        IVectorNd CreateVector(Column v);
    }
}
