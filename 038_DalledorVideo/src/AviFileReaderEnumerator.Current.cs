namespace Dalledor.Video
{
    internal sealed partial class AviFileReaderEnumerator<TMatrix>
    {
        /// <summary>
        /// The matrix holding the frame at the current position (the same matrix on every move).
        /// </summary>
        public TMatrix Current => _matrix;
    }
}
