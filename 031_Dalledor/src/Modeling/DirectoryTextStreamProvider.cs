using System;
using System.IO;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Represents a stream provider that access to streams located on specified path.
    /// </summary>
    public sealed class DirectoryTextStreamProvider : IModelTextStreamProvider
    {
        /// <summary>
        /// Only null is rejected for the directory, so an empty string is accepted and each file
        /// name is then combined with it as it stands.
        /// </summary>
        private readonly string _path;
        private readonly string _normalizationFileName;
        private readonly string _pointsFileName;
        private readonly string _coefficientsFileName;

        /// <summary>
        /// Creates new instance of <see cref="DirectoryTextStreamProvider"/>.
        /// </summary>
        /// <param name="path">The path to directory containing streams.</param>
        /// <param name="normalizationFileName">The file name of normalization file. Default is "norm.txt".</param>
        /// <param name="pointsFileName">The file name of points file. Default is "tk.txt".</param>
        /// <param name="coefficientsFileName">The file name of coefficients file. Default is "kof.txt".</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="normalizationFileName"/> is <c>null</c>, can be empty or consist only of white-space characters.</exception>
        /// <exception cref="ArgumentException"><paramref name="pointsFileName"/> is <c>null</c>, can be empty or consist only of white-space characters.</exception>
        /// <exception cref="ArgumentException"><paramref name="coefficientsFileName"/> is <c>null</c>, can be empty or consist only of white-space characters.</exception>
        public DirectoryTextStreamProvider(string path, string normalizationFileName = "norm.txt", string pointsFileName = "tk.txt", string coefficientsFileName = "kof.txt")
        {
            Verify.Argument.IsNotNull(path, nameof(path));
            // File names must contain visible characters, because each one is joined to the
            // directory to form the full path.
            Verify.Argument.IsNeitherNullNorWhitespace(normalizationFileName, nameof(normalizationFileName));
            Verify.Argument.IsNeitherNullNorWhitespace(pointsFileName, nameof(pointsFileName));
            Verify.Argument.IsNeitherNullNorWhitespace(coefficientsFileName, nameof(coefficientsFileName));

            _path = path;
            _normalizationFileName = normalizationFileName;
            _pointsFileName = pointsFileName;
            _coefficientsFileName = coefficientsFileName;
        }

        #region IModelTextStreamProvider

        /// <summary>
        /// FileMode.Open throws FileNotFoundException when the file is absent. FileShare.Read lets
        /// other readers open the file at the same time but keeps writers out. The caller owns the
        /// returned stream and must dispose it.
        /// </summary>
        public Stream OpenNormalizationStream()
        {
            return new FileStream(Path.Combine(_path, _normalizationFileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        public Stream OpenCoefficientsStream()
        {
            return new FileStream(Path.Combine(_path, _coefficientsFileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        public Stream OpenPointsStream()
        {
            return new FileStream(Path.Combine(_path, _pointsFileName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one. FileShare.None keeps any
        /// other handle out until the returned stream is disposed.
        /// </summary>
        public Stream CreateNormalizationStream()
        {
            return new FileStream(Path.Combine(_path, _normalizationFileName), FileMode.Create, FileAccess.Write, FileShare.None);
        }
        public Stream CreateCoefficientsStream()
        {
            return new FileStream(Path.Combine(_path, _coefficientsFileName), FileMode.Create, FileAccess.Write, FileShare.None);
        }
        public Stream CreatePointsStream()
        {
            return new FileStream(Path.Combine(_path, _pointsFileName), FileMode.Create, FileAccess.Write, FileShare.None);
        }

        #endregion
    }
}
