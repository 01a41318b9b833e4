namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface responsible for writing matrix
    /// </summary>
    /// <typeparam name="TMatrix"></typeparam>
    /// <typeparam name="TTarget"></typeparam>
    public interface IImageMatrixWriter<in TMatrix, in TTarget> where TMatrix : IImageMatrix
    {
        /// <summary>
        /// Saves current matrix to defined target
        /// </summary>
        /// <param name="matrix">Source matrix</param>
        /// <param name="target">Target to write matrix in</param>
        void Save(TMatrix matrix, TTarget target);
    }
}
