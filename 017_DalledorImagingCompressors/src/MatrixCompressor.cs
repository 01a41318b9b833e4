namespace Dalledor.Imaging.Compressors
{
    using System.IO;
    using Dalledor.Setup;

    /// <summary>
    /// Base of the compressors: holds the info each one is made with (derived classes expose it
    /// under their own info type, reading it through <see cref="IMatrixCompressor.Info"/>).
    /// </summary>
    public abstract class MatrixCompressor : IMatrixCompressor
    {
        protected readonly CompressorInfo _info;

        protected MatrixCompressor(CompressorInfo info)
        {
            Verify.Argument.IsNotNull(info, "info");
            _info = info;
        }

        CompressorInfo IMatrixCompressor.Info
        {
            get { return _info; }
        }

        public abstract void Compress(Stream stream, ImageData data);

        /// <summary>
        /// Compresses the whole matrix, locked for the time of the call.
        /// </summary>
        public virtual void Compress(Stream stream, IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            using (var data = matrix.LockData())
                Compress(stream, data);
        }

        public abstract void Decompress(Stream stream, IImageMatrix matrix);

        public abstract ImageData Decompress(Stream stream);

        /// <summary>
        /// A control listing the settings of the compressor's info.
        /// </summary>
        public virtual ISetupControl CreateSetup()
        {
            return new CompressorSetupControl(this);
        }

        public override string ToString()
        {
            return _info.Name;
        }
    }
}
