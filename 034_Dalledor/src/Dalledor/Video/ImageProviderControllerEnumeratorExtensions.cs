using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Методы расширения для упрощения создания перечислителей при помощи <see cref="IImageProviderController"/>
    /// и последующего использования в LINQ запросах.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public static class ImageProviderControllerEnumeratorExtensions
    {
        /// <summary>
        /// Возвращает перечислитель произведенных кадров контроллера, упакованных в матрицы типа <see cref="TMatrix"/>.
        /// </summary>
        /// <typeparam name="TMatrix">The type of the matrix.</typeparam>
        /// <param name="controller">The image provider controller.</param>
        /// <param name="startFrameNum">Номер первого кадра.</param>
        /// <param name="frameCount">Максимальное количество перечисляемых кадров, -1 для всех кадров.</param>
        /// <returns>
        /// Перечислитель произведенных кадров контроллера, упакованных в матрицы типа <see cref="TMatrix"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Аргумент controller не может быть равен null
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// startFrameNum or 
        /// frameCount
        /// </exception>
        public static IEnumerable<TMatrix> Enumerate<TMatrix>(this IImageProviderController controller, int startFrameNum = 0, int frameCount = -1)
            where TMatrix : class, IImageMatrix, new()
        {
            // The new() constraint lets a parameterless constructor serve as the factory; both
            // overloads keep -1 as "all remaining frames".
            return new ImageProviderControllerEnumerable<TMatrix>(controller, () => new TMatrix(), startFrameNum, frameCount);
        }

        /// <summary>
        /// Возвращает перечислитель произведенных кадров контроллера, упакованных в матрицы типа <see cref="TMatrix"/>.
        /// </summary>
        /// <typeparam name="TMatrix">The type of the matrix.</typeparam>
        /// <param name="controller">The image provider controller.</param>
        /// <param name="matrixFactory">Фабрика, создающая и отдающая создаваемые кадры.<br />
        /// Возвращаемая матрица должна поддерживатся данным контроллером, иначе будет выброшено исключение.</param>
        /// <param name="startFrameNum">Номер первого кадра.</param>
        /// <param name="frameCount">Максимальное количество перечисляемых кадров, -1 для всех кадров.</param>
        /// <returns>Перечислитель произведенных кадров контроллера, упакованных в матрицы типа <see cref="TMatrix"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Аргумент controller не может быть равен null
        /// </exception>
        public static IEnumerable<TMatrix> Enumerate<TMatrix>(
            this IImageProviderController controller, Func<TMatrix> matrixFactory, int startFrameNum = 0, int frameCount = -1)
            where TMatrix : class, IImageMatrix
        {
            // The factory's matrix type is checked only when enumeration starts, not here.
            return new ImageProviderControllerEnumerable<TMatrix>(controller, matrixFactory, startFrameNum, frameCount);
        }
    }
}
