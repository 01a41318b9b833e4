/*
 * Acts as an image source for a chain of processing algorithms. It attaches its own input matrix
 * to an upstream provider. On each upstream update it runs the algorithms in list order on that
 * matrix, up to but not including the chosen one, then distributes the result to its own consumers
 * and raises its own update. Setting OriginalImageProvider detaches from the previous source and
 * attaches to the new one, and Dispose detaches. The matrix kind is picked from
 * PreferredMatrixType and from what the upstream source supports, and processing runs under the
 * SyncMatrices lock.
 */
using System;
using System.Collections.Generic;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;

namespace Dalledor.IPL
{
    /// <summary>
    /// Визуальный источник видео, при этом являющийся процессором видеопотока.
    /// Для последовательной обработки видеопотока несколькими алгоритмами.
    /// Main Processor & Visual Source.
    /// </summary>
    internal sealed class DummyImageProvider2 : ImageProvider, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(DummyImageProvider2));

        private static readonly Type[] _supportedTypes = new Type[]
        {
            typeof (Matrix),
            typeof (ColorMatrix),
        };

        /// <summary>
        /// Matrix attached to the upstream source; it is filled upstream and then processed in
        /// place.
        /// </summary>
        IImageMatrix _matrix = null;                                    // Входящая матрица.
        /// <summary>
        /// Scratch output for each algorithm, copied back into _matrix whenever an algorithm
        /// reports success.
        /// </summary>
        IImageMatrix _result = null;                                    // Выходящая матрица.

        /// <summary>
        /// The algorithms are run in list order, stopping at _alg.
        /// </summary>
        readonly IEnumerable<IVideoProcessAlgProvider> _algorithms;      // Алгоритмы обработки.
        /// <summary>
        /// The chain stops before this algorithm, so it and every later entry are not run here.
        /// </summary>
        readonly IVideoProcessAlgProvider _alg;                               // Конкретный алгоритм, после которого надо отправить матрицу изображения.

        IImageProvider _originalImageProvider;

        public IImageProvider OriginalImageProvider
        {
            get => _originalImageProvider;
            // Detaching runs before the new value is stored, so the old source releases the matrix
            // it was given; attaching may then replace _matrix to suit the new source.
            internal set
            {
                if (_originalImageProvider != null)
                {
                    DetachFromSource(_originalImageProvider);
                }

                _originalImageProvider = value;

                if (_originalImageProvider != null)
                {
                    AttachToSource(_originalImageProvider);
                }
            }
        }

        //======================INPUTS============================================================

        public MatrixType PreferredMatrixType { get; }

        internal DummyImageProvider2(IEnumerable<IVideoProcessAlgProvider> algorithms, IVideoProcessAlgProvider algorithm, MatrixType preferredMatrixType)
        {
            Argument.IsNotNull(algorithms, nameof(algorithms));
            Argument.IsNotNull(algorithm, nameof(algorithm));

            _algorithms = algorithms;
            _alg = algorithm;
            PreferredMatrixType = preferredMatrixType;
        }

        public void Dispose()
        {
            if (_originalImageProvider != null)
                DetachFromSource(_originalImageProvider);
        }

        /// <summary>
        /// Returns early, without distributing or raising the update, when neither ColorMatrix nor
        /// Matrix is reported as requested. If _alg is not in the list, every algorithm runs. Null
        /// entries are skipped, and an algorithm returning false leaves the matrix as it was for
        /// the next one.
        /// </summary>
        internal void SendMatrix(IImageMatrix matrix, MatrixUpdatedEventArgs args)
        {
            // The lock covers processing and distribution, while RaiseMatrixUpdated runs only
            // after it is released.
            lock (SyncMatrices)
            {
                // Если в оригинальном изображении нет форматов матриц, которые
                // можем обработать - дальше не пускаем.
                if (!MatrixTypeRequested<ColorMatrix>() &&
                    !MatrixTypeRequested<Matrix>())
                    return;

                // Сначала применяем цепочку алгоритмов - до нужного.
                foreach (var algorithm in _algorithms)
                {
                    // A non-critical exception from one algorithm is logged, and the chain
                    // continues with the next one on whatever the matrix holds; critical
                    // exceptions propagate.
                    try
                    {
                        // Алгоритм, после которого отгружаем матрицу изображения.
                        if (ReferenceEquals(_alg, algorithm))
                            break;

                        // Пробуем обработать.
                        if (algorithm != null && algorithm.Process(matrix, _result))
                            _result.CopyTo(matrix);
                    }
                    catch (Exception ex) when (!ExceptionExtensions.IsCritical(ex))
                    {
                        Log.Error("VideoProcess.UpdateOutputMatrix : " + algorithm, ex);
                    }
                }

                // Отправляем обработанные матрицы в для потребления.
                using (var data = matrix.LockData())
                    DistributeData(data);
            }

            // Raised outside the lock, and only when the early return was not taken.
            RaiseMatrixUpdated(args);
        }

        /// <summary>
        /// Any non-critical failure is logged as a warning instead of propagating into the upstream
        /// source's event raising.
        /// </summary>
        private void InputOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            try
            {
                SendMatrix(_matrix, args);
            }
            catch (Exception ex) when (!ExceptionExtensions.IsCritical(ex))
            {
                Log.Warn("Process() or Process2() fail.", ex);
            }
        }


        /// <summary>
        /// The matrix kind is chosen first, so the matrix attached here is the same one SendMatrix
        /// processes and DetachFromSource later releases.
        /// </summary>
        private void AttachToSource(IImageProvider imageProvider)
        {
            ChangeMatrixNeedVideoSource(imageProvider);

            // Устанавливаем данные об используемой матрице.
            imageProvider.AttachMatrix(_matrix);
            imageProvider.MatrixUpdated += InputOnMatrixUpdated;
        }

        /// <summary>
        /// Color prefers ColorMatrix and falls back to Matrix, Grayscale accepts only Matrix, and
        /// an unsupported source throws. New matrices are created only when the kind changes, so
        /// reattaching to a source of the same kind keeps the existing pair. For any other
        /// PreferredMatrixType value, nothing changes.
        /// </summary>
        private void ChangeMatrixNeedVideoSource(IImageProvider imageProvider)
        {
            switch (PreferredMatrixType)
            {
                case MatrixType.Color:
                    if (imageProvider.MatrixSupported(typeof(ColorMatrix)))
                    {
                        if (!(_matrix is ColorMatrix))
                        {
                            _matrix = new ColorMatrix();
                            _result = new ColorMatrix();
                        }
                    }
                    else if (imageProvider.MatrixSupported(typeof(Matrix)))
                    {
                        if (!(_matrix is Matrix))
                        {
                            _matrix = new Matrix();
                            _result = new Matrix();
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
                    }
                    break;
                case MatrixType.Grayscale:
                    if (imageProvider.MatrixSupported(typeof(Matrix)))
                    {
                        if (!(_matrix is Matrix))
                        {
                            _matrix = new Matrix();
                            _result = new Matrix();
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Input videosource not supported necessary matrix type.");
                    }
                    break;
            }

        }

        /// <summary>
        /// Detaches the same matrix instance that AttachToSource attached, then stops listening for
        /// updates.
        /// </summary>
        private void DetachFromSource(IImageProvider imageProvider)
        {
            // Отменяем использование матрицы.
            imageProvider.DetachMatrix(_matrix);
            imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
        }


        //======================INPUTS============================================================

        public override string Name => "ProcessVideoSource";

        /// <summary>
        /// Grayscale advertises only Matrix; every other preference advertises both kinds.
        /// </summary>
        public override IEnumerable<Type> SupportedMatrixTypes
        {
            get
            {
                switch (PreferredMatrixType)
                {
                    case MatrixType.Grayscale:
                        return new[] { typeof(Matrix) };
                    default:
                        return _supportedTypes;
                }
            }
        }

        /// <summary>
        /// Any other preference falls back to the base class choice.
        /// </summary>
        public override IImageMatrix CreatePreferredMatrix()
        {
            switch (PreferredMatrixType)
            {
                case MatrixType.Color:
                    return new ColorMatrix();
                case MatrixType.Grayscale:
                    return new Matrix();
                default:
                    return base.CreatePreferredMatrix();
            }
        }
        /// <summary>
        /// Shows the upstream source, or "none" when there is no upstream source.
        /// </summary>
        public override string ToString()
        {
            return OriginalImageProvider?.ToString() ?? "none";
        }
    }
}
