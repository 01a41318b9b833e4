/*
 * Passes frames from an input image provider through one optional processor and republishes them
 * through its own output provider. Attaching a source, through Input or by changing
 * PreferredMatrixType, builds a frame buffer and a result buffer of a type the source supports,
 * attaches the frame buffer and subscribes to frame events. On each frame the processor, if set,
 * gets both buffers. The output then receives the result buffer when the processor returns true,
 * and the original frame otherwise.
 */
using System;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Dalledor.IPL {
    /// <summary>
    /// Преобразователь потока видео.
    /// </summary>
    public sealed class VideoStreamConverter3 {
        private static readonly ILog Log = LogManager.GetLog(typeof(VideoStreamConverter3));

        private IImageProvider _input;
        private readonly OutputVideoSource _output;
        /// <summary>
        /// Frame buffer attached to the source and filled by it.
        /// </summary>
        private IImageMatrix _matrix;
        /// <summary>
        /// Buffer the processor writes into; when the processor reports success, this instance
        /// itself, not a copy, goes to the output.
        /// </summary>
        private IImageMatrix _result;

        /// <summary>
        /// Starts as ColorMatrix from the constructor and can hold only Matrix or ColorMatrix,
        /// since the setter checks.
        /// </summary>
        private MatrixType _preferredMatrixType;

        /// <summary>
        /// Тип матрицы, с которой предпочитает работать преобразователь.
        /// </summary>
        /// <remarks>
        /// Preferred matrix type can be unsupported by source and then 
        /// converter will throw exception. Preferred matrix type can be changed to 
        /// any type anytime, modification will change output matrix type and dimension.
        /// </remarks>
        public MatrixType PreferredMatrixType
        {
            get { return _preferredMatrixType; }
            set
            {
                // Any other enum value is rejected here, before any state changes.
                Verify.Argument.IsTrue(value == MatrixType.Matrix || value == MatrixType.ColorMatrix,
                    "value", "Поддерживаются только Matrix и ColorMatrix.");

                if (_preferredMatrixType != value)
                {
                    _preferredMatrixType = value;

                    // With a source attached, detaching uses the old buffer and reattaching
                    // rebuilds the buffers for the new type; if the source supports no acceptable
                    // type, InvalidOperationException comes from AttachToSource after the detach.
                    var input = Input;
                    if (input != null)
                    {
                        DetachFromSource(input);
                        AttachToSource(input);
                    }
                }
            }
        }

        /// <summary>
        /// Источник данных.
        /// </summary>
        public IImageProvider Input
        {
            get
            {
                return _input;
            }
            set
            {
                // Assigning the same provider does nothing; otherwise the old source is detached
                // before the new one is attached, and the output is pointed at the new source,
                // even when it is null.
                if (_input != value) {
                    if (_input != null) {
                        DetachFromSource(_input);
                    }
                    
                    _input = value;
                    
                    if (_input != null) {
                        AttachToSource(_input);
                    }

                    _output.OriginalImageProvider = _input;
                }
            }
        }

        /// <summary>
        /// Выход вместо исходного видеопотока.
        /// </summary>
        public IImageProvider Output
        {
            get 
            { 
                return _output; 
            }
        }

        /// <summary>
        /// Opaque process object for custom post-processing of each image.
        /// </summary>
        public IVideoFrameProcessor Processor { get; set; }

        /// <summary>
        /// Initialize converter.
        /// </summary>
        public VideoStreamConverter3()
        {
            _output = new OutputVideoSource();

            // Set preferred matrix type to color.
            _preferredMatrixType = MatrixType.ColorMatrix;
        }

        /// <summary>
        /// Process full frame and refresh output matrix.
        /// </summary>
        /// <param name="args">Frame args.</param>
        private void UpdateOutputMatrix(MatrixUpdatedEventArgs args)
        {
            IImageMatrix matrix = _matrix;

            // Read once into a local so that a concurrent change of Processor cannot slip in
            // between the null check and the call.
            var processor = Processor;
            if (processor != null)
            {
                try
                {
                    if (processor.Process(matrix, _result))
                    {
                        // Only a true return switches the frame sent; an exception thrown by
                        // Process leaves matrix as the original frame, which is still sent below.
                        matrix = _result;
                    }
                }
                catch (Exception exc)
                {
                    // Critical exceptions are rethrown; others are logged.
                    if (exc.IsCritical())
                        throw;
                    Log.Error("VideoStreamConverter3.UpdateOutputMatrix() failed.", exc);  
                }
            }

            _output.SendMatrix(matrix, args);
        }

        // Bind matrix to source.
        private void AttachToSource(IImageProvider imageProvider)
        {
            // Buffers must match the source before the frame buffer is attached.
            CreateCompatibleMatrices(imageProvider);
            imageProvider.AttachMatrix(_matrix);
            imageProvider.MatrixUpdated += OnInputMatrixUpdated;
        }

        // Unbind matrix from source.
        private void DetachFromSource(IImageProvider imageProvider)
        {
            // Detaches the same buffer that was attached, since buffers change only in
            // CreateCompatibleMatrices during attach.
            imageProvider.DetachMatrix(_matrix);
            imageProvider.MatrixUpdated -= OnInputMatrixUpdated;
        }

        // Establish matrix type redirects, throw exception if nothing's found.
        private void CreateCompatibleMatrices(IImageProvider imageProvider)
        {
            switch (PreferredMatrixType)
            {
                // Matrix mode requires Matrix support and throws otherwise.
                case MatrixType.Matrix:
                    if (imageProvider.MatrixSupported(typeof(Matrix)))
                    {
                        if (!(_matrix is Matrix))
                        {
                            _matrix = new Matrix();
                            _result = new Matrix();
                        }
                    }
                    else
                        throw new InvalidOperationException(
                            "Input videosource does not support required matrix type.");
                    break;

                // ColorMatrix mode falls back to Matrix. For a source supporting only Matrix, the
                // buffers become Matrix, and a later switch to Matrix mode keeps those instances
                // because the type already matches.
                case MatrixType.ColorMatrix:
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
                        throw new InvalidOperationException(
                            "Input videosource does not support required matrix type.");
                    break;
            }
        }

        /// <summary>
        /// Frame event handler; non-critical failures, including ones from the output, are logged
        /// so they do not propagate into the source, while critical ones are rethrown.
        /// </summary>
        private void OnInputMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            try
            {
                UpdateOutputMatrix(args);
            }
            catch (Exception exc)
            {
                if (exc.IsCritical())
                    throw;
                Log.Warn("VideoStreamConverter3.UpdateOutputMatrix() failed.", exc);
            }
        }
    }
}
