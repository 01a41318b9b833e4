/*
 * Republishes frames from another image provider after running them through the part of an
 * algorithm list that comes before one given algorithm. Setting OriginalImageProvider detaches
 * from the previous source and attaches to the new one. Attaching creates a matrix of a compatible
 * type, hands it to the source and subscribes to the source's MatrixUpdated event. On each update,
 * SendMatrix applies the preceding algorithms in list order, copying each successful result back
 * into the frame. It then distributes the frame data and raises this provider's own MatrixUpdated.
 */
using System;
using System.Collections.Generic;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;


namespace Dalledor.IPL
{
    internal sealed class DummyImageProvider2 : ImageProvider, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(DummyImageProvider2));
        /// <summary>
        /// _matrix receives the source frames and _result is the scratch output each algorithm
        /// writes to; both are replaced together, so they always have the same type.
        /// </summary>
        private IImageMatrix _matrix;
        private readonly IEnumerable<IVideoProcessAlgProvider> _algorithms;
        private readonly IVideoProcessAlgProvider _alg;
        private IImageMatrix _result;
        private IImageProvider _originalImageProvider;
        private readonly MatrixType _preferredMatrixType;
        private static readonly Type[] _supportedTypes = { typeof(Matrix), typeof(ColorMatrix) };

        public IImageProvider OriginalImageProvider
        {
            get { return _originalImageProvider; }
            internal set
            {
                // Detaching uses the current _matrix, so it must run before attaching, which may
                // replace that matrix.
                if (_originalImageProvider != null)
                    DetachFromSource(_originalImageProvider);

                _originalImageProvider = value;

                if (_originalImageProvider != null)
                    AttachToSource(_originalImageProvider);
            }
        }

        public MatrixType PreferredMatrixType
        {
            get { return _preferredMatrixType; }
        }

        internal DummyImageProvider2(IEnumerable<IVideoProcessAlgProvider> algorithms,
            IVideoProcessAlgProvider algorithm, MatrixType preferredMatrixType)
        {
            Argument.IsNotNull(algorithms, "algorithms");
            Argument.IsNotNull(algorithm, "alg");

            _algorithms = algorithms;
            _alg = algorithm;
            _preferredMatrixType = preferredMatrixType;
        }

        /// <summary>
        /// Only detaches from the source; the OriginalImageProvider reference stays set.
        /// </summary>
        public void Dispose()
        {
            if (_originalImageProvider != null)
                DetachFromSource(_originalImageProvider);
        }

        internal void SendMatrix(IImageMatrix matrix, MatrixUpdatedEventArgs args)
        {
            // Concurrent SendMatrix calls are serialized over processing and distribution; the
            // event is raised only after the lock is released.
            lock (SyncMatrices)
            {
                // When neither supported matrix type is requested, the method returns before any
                // processing and MatrixUpdated is not raised.
                if (!MatrixTypeRequested<ColorMatrix>() && !MatrixTypeRequested<Matrix>())
                    return;

                foreach (var item in _algorithms)
                {
                    try
                    {
                        // Stops at this provider's own algorithm, so only the algorithms ahead of
                        // it are applied; for a list [A, B, C] with _alg = B, only A runs, and if
                        // _alg is absent, every algorithm runs.
                        if (_alg == item)
                            break;
                        // The output is copied back into the frame, so each algorithm sees the
                        // result of the ones before it; an algorithm that throws is logged and the
                        // loop moves on to the next.
                        if (item != null && item.Process(matrix, _result))
                            _result.CopyTo(matrix);
                    }
                    catch (Exception e) when (!e.IsCritical())
                    {
                        Log.Error("VideoProcess.UpdateOutputMatrix : " + item, e);
                    }
                }

                using (var data = matrix.LockData())
                {
                    DistributeData(data);
                }
            }

            RaiseMatrixUpdated(args);
        }

        /// <summary>
        /// Keeps non-critical failures in processing from propagating into the source's event
        /// raise.
        /// </summary>
        private void InputOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            try
            {
                SendMatrix(_matrix, args);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Warn("Process() or Process2() fail.", e);
            }
        }

        private void AttachToSource(IImageProvider imageProvider)
        {
            ChangeMatrixNeedVideoSource(imageProvider);
            imageProvider.AttachMatrix(_matrix);
            imageProvider.MatrixUpdated += InputOnMatrixUpdated;
        }

        /// <summary>
        /// If this throws, AttachToSource stops before attaching or subscribing, while the
        /// OriginalImageProvider setter has already stored the new source.
        /// </summary>
        private void ChangeMatrixNeedVideoSource(IImageProvider imageProvider)
        {
            // Matrix needs Matrix support; ColorMatrix prefers ColorMatrix and falls back to Matrix;
            // otherwise it throws. Existing matrices of the right type are kept.
            switch (PreferredMatrixType)
            {
                case MatrixType.Matrix:
                    if (imageProvider.MatrixSupported(typeof(Matrix)))
                    {
                        if (_matrix == null || !(_matrix is Matrix))
                        {
                            _matrix = new Matrix();
                            _result = new Matrix();
                        }
                    }
                    else
                        throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
                    break;
                case MatrixType.ColorMatrix:
                    if (imageProvider.MatrixSupported(typeof(ColorMatrix)))
                    {
                        if (_matrix == null || !(_matrix is ColorMatrix))
                        {
                            _matrix = new ColorMatrix();
                            _result = new ColorMatrix();
                        }
                    }
                    else
                        if (imageProvider.MatrixSupported(typeof(Matrix)))
                        {
                            if (_matrix == null || !(_matrix is Matrix))
                            {
                                _matrix = new Matrix();
                                _result = new Matrix();
                            }
                        }
                        else

                            throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
                    break;
            }
        }

        private void DetachFromSource(IImageProvider imageProvider)
        {
            imageProvider.DetachMatrix(_matrix);
            imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
        }

        public override string Name
        {
            get
            {
                return "ProcessVideoSource";
            }
        }

        /// <summary>
        /// Consumers are offered only Matrix when Matrix is preferred, and both types otherwise.
        /// </summary>
        public override IEnumerable<Type> SupportedMatrixTypes
        {
            get
            {
                if (PreferredMatrixType == MatrixType.Matrix) return new Type[] { typeof(Matrix) };
                return _supportedTypes;
            }
        }

        /// <summary>
        /// Any MatrixType other than the two handled falls back to the base provider's choice.
        /// </summary>
        public override IImageMatrix CreatePreferredMatrix()
        {
            switch (PreferredMatrixType)
            {
                case MatrixType.Matrix:
                    return new Matrix();
                case MatrixType.ColorMatrix:
                    return new ColorMatrix();
                default:
                    return base.CreatePreferredMatrix();
            }
        }

        public override string ToString()
        {
            if (OriginalImageProvider == null) return "none";
            return OriginalImageProvider.ToString();
        }
    }
}
