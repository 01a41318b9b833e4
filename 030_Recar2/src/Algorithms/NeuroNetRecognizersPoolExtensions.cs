#region Using

using Dalledor;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Методы расширения класса <see cref="NeuroNetRecognizersPool"/>.
    /// </summary>
    internal static class NeuroNetRecognizersPoolExtensions
    {
        #region Methods

        /// <summary>
        ///     Распознает цифру-знак при помощи одного из нейросетевых распознавателей, взятых из пула.
        /// </summary>
        /// <param name="pool">
        ///     Пул нейросетевых распознавателей.
        /// </param>
        /// <param name="matrix">
        ///     Исходная матрица.
        /// </param>
        /// <param name="bounds">
        ///     Границы цифры-знака на исходной матрице.
        /// </param>
        /// <param name="polarity">
        ///     Полярность экранной формы, выбранной как результат идентификации.
        /// </param>
        /// <returns>
        ///     Результат распознавания.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        ///     Аргумент <paramref name="pool"/> равен <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">
        ///     Пул распознавателей уже освобожден.
        /// </exception>
        public static NetOutput Recognize(this NeuroNetRecognizersPool pool, Matrix matrix, Rectangle bounds, StencilPolarity polarity)
        {
            Argument.IsNotNull(pool, nameof(pool));

            // Take may create a new recognizer when the pool is empty, so this call never waits
            // for a free one.
            NeuroNetRecognizer rec = pool.Take();
            try
            {
                // Each caller uses its own recognizer for the whole call, which lets several
                // threads recognize concurrently through one pool.
                return rec.Recognize(matrix, bounds, polarity);
            }
            finally
            {
                // Runs even when recognition throws, so the recognizer is not lost from the pool;
                // if the pool was disposed meanwhile, Return throws here instead.
                pool.Return(rec);
            }
        }

        #endregion
    }
}
