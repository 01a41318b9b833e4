namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface responsible for reading matrix
    /// Used in formats.
    /// </summary>
    /// <typeparam name="TMatrix">Readable type of<see cref="IImageMatrix"/></typeparam>
    /// <typeparam name="TSource">Source to read from</typeparam>
    public interface IImageMatrixReader<in TMatrix, in TSource> where TMatrix : IImageMatrix
    {
        void Load(TMatrix matrix, TSource source);
    }
}
