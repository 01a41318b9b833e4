using System;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;

namespace Dalledor.IPL
{
    /// <summary>
    ///     Предоставляет видеопоток от камеры с уже примененными алгоритмами обработки.
    /// </summary>
    /// <remarks>
    ///     Можно считать, что этот класс представляет видеопоток, который является наложением
    ///     логики обработки видеопотока на логику видеопотока от камеры.
    /// </remarks>
    public sealed class VideoStreamConverter3
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(VideoStreamConverter3));
        private IImageProvider _input;
        private readonly OutputVideoSource _output;
        private IImageMatrix _matrix;
        private IImageMatrix _result;
        private IVideoFrameProcessor _processor;
        private MatrixType _preferredMatrixType;

        /// <summary>
        ///     Получает/(задает) тип матрицы, в которой будут возращены обработанные кадры.
        /// </summary>
        /// <exception cref="System.ArgumentException">Поддерживаются только Matrix и ColorMatrix</exception>
        public MatrixType PreferredMatrixType
        {
            get { return _preferredMatrixType; }
            set
            {
                // Only Matrix and ColorMatrix are accepted. A change reattaches to Input so matrices of
                // the new type are created and handed to it.
                Argument.IsTrue(value == MatrixType.Matrix || value == MatrixType.ColorMatrix,
                    "value", "Поддерживаются только Matrix и ColorMatrix.");
                if (_preferredMatrixType != value)
                {
                    _preferredMatrixType = value;
                    if (Input != null)
                    {
                        // Detach must come first: it returns the current _matrix, which
                        // AttachToSource may replace.
                        DetachFromSource(Input);
                        AttachToSource(Input);
                    }
                }
            }
        }

        /// <summary>
        ///     Получает/(задает) входящий видеопоток для последующей обработки алгоритмом.
        /// </summary>
        public IImageProvider Input
        {
            get { return _input; }
            set
            {
                // Assigning the same provider does nothing; null detaches and leaves the converter
                // without input.
                if (_input != value)
                {
                    if (_input != null)
                        DetachFromSource(_input);
                    _input = value;
                    if (_input != null)
                        AttachToSource(_input);
                    // The output is told about the new input even when it is null.
                    _output.OriginalImageProvider = _input;
                }
            }
        }

        /// <summary>
        ///     Получает видеопоток обработанный алгоритмом.
        /// </summary>
        public IImageProvider Output
        {
            get { return _output; }
        }

        /// <summary>
        ///     Получает/(задает) алгоритм для обработки видеопотока.
        /// </summary>
        public IVideoFrameProcessor Processor
        {
            get { return _processor; }
            set
            {
                // UpdateOutputMatrix reads this once per frame, so a frame always uses a single
                // processor.
                _processor = value;
            }
        }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <seealso cref="VideoStreamConverter3" />.
        /// </summary>
        public VideoStreamConverter3()
        {
            _output = new OutputVideoSource();
            // Colour frames are preferred unless changed.
            _preferredMatrixType = MatrixType.ColorMatrix;
        }

        private void UpdateOutputMatrix(MatrixUpdatedEventArgs args)
        {
            // Without a processor, on false or on an exception, the original frame is forwarded
            // unchanged.
            IImageMatrix result = _matrix;

            IVideoFrameProcessor processor = Processor;
            if (processor != null)
            {
                try
                {
                    // _result is reused across frames; the processor writes into it.
                    if (processor.Process(_matrix, _result))
                        result = _result;
                }
                catch (Exception e) when (!e.IsCritical())
                {
                    Log.Error("VideoStreamConverter3.UpdateOutputMatrix() failed.", e);
                }
            }
            _output.SendMatrix(result, args);
        }

        private void AttachToSource(IImageProvider imageProvider)
        {
            // Matrices are created before AttachMatrix so the source gets one of the chosen type.
            CreateCompatibleMatrices(imageProvider);
            imageProvider.AttachMatrix(_matrix);
            imageProvider.MatrixUpdated += OnInputMatrixUpdated;
        }

        private void DetachFromSource(IImageProvider imageProvider)
        {
            imageProvider.DetachMatrix(_matrix);
            imageProvider.MatrixUpdated -= OnInputMatrixUpdated;
        }

        /// <summary>
        /// Matrix needs Matrix support; ColorMatrix prefers ColorMatrix and falls back to Matrix.
        /// Otherwise InvalidOperationException leaves AttachToSource. Matrices already of the
        /// chosen type are kept.
        /// </summary>
        private void CreateCompatibleMatrices(IImageProvider imageProvider)
        {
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
                        throw new InvalidOperationException("Input videosource does not support required matrix type.");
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
                            throw new InvalidOperationException("Input videosource does not support required matrix type.");
                    break;
            }
        }

        /// <summary>
        /// Errors from forwarding are logged so they do not reach the source's event.
        /// </summary>
        private void OnInputMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            try
            {
                UpdateOutputMatrix(args);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Warn("VideoStreamConverter3.UpdateOutputMatrix() failed.", e);
            }
        }
    }
}
