/*
 * Runs each frame from an input image provider through an ordered, lock-guarded list of processing
 * algorithms and republishes the processed frame through its own output provider. Assigning Input
 * picks a matrix type the source supports, attaches a matrix to the source and subscribes to its
 * frame event. Each frame event then runs the algorithm chain over that matrix, copying an
 * algorithm's result back whenever it reports success, and hands the matrix to the output.
 * Algorithms can be added or removed while frames flow, and CreateSetupControls asks each
 * algorithm for numbered WinForms setup controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL.Providers;
using Dalledor.Setup;
using Dalledor.Video;

namespace Dalledor.IPL {
    /// <summary>
    /// Преобразователя потока видео.
    /// </summary>
    public sealed class VideoStreamConverter2 {
        /// <summary>
        /// Преобразователя потока видео.
        /// </summary>
        /// <param name="process">Преоразование видеопотока.</param>
        public VideoStreamConverter2(Func<IImageMatrix, IImageMatrix> process)
            : this(new DummyVideoProcessAlg2(process)) { }

        /// <summary>
        /// Преобразователя потока видео.
        /// </summary>
        /// <param name="process">Преоразование видеопотока.</param>
        public VideoStreamConverter2(Func<IImageMatrix, IImageMatrix, bool> process)
            : this(new DummyVideoProcessAlg2(process)) { }

        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Current source, changed only through the Input setter so that detaching and attaching
        /// stay paired.
        /// </summary>
        private IImageProvider _input;
        private readonly OutputVideoSource _output;
        /// <summary>
        /// Frame buffer attached to the source; the chain reads and overwrites it in place, and
        /// DetachFromSource relies on it being the same instance that was attached.
        /// </summary>
        private IImageMatrix _matrix;
        /// <summary>
        /// Scratch buffer of the same matrix type, handed to each algorithm as its output; it is
        /// copied into the frame buffer only when the algorithm returns true.
        /// </summary>
        private IImageMatrix _result;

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
                // Reassigning the same provider returns early, so it is not detached and
                // reattached.
                if (value == _input) return;

                if (_input != null) {
                    // The old source is detached before the field changes, so it stops raising
                    // frames into this converter.
                    DetachFromSource(_input);
                }

                _input = value;

                if (_input != null) {
                    // Throws InvalidOperationException when the source supports no acceptable
                    // matrix type; the exception leaves the setter before the output is updated.
                    AttachToSource(_input);
                }

                // Also runs for null, clearing the output's reference to the previous source.
                _output.OriginalImageProvider = _input;
            }
        }


        /// <summary>
        /// Признак того, что необходимо использовать только бинарную матрицу.
        /// </summary>
        public bool OnlyBWMatrix { get; set; }

        /// <summary>
        /// Выход вместо исходного видеопотока.
        /// </summary>
        public IImageProvider Output
        {
            get { return _output; }
        }


        /// <summary>
        /// Ordered chain; the lock on this list guards add, remove, the snapshot property and
        /// per-frame processing.
        /// </summary>
        private readonly List<IVideoProcessAlgProvider> _videoProcessAlgs =
            new List<IVideoProcessAlgProvider>();

        /// <summary>
        /// Алгоритмы обработки видеопотока в защищенной коллекии.
        /// </summary>
        public IEnumerable<IVideoProcessAlgProvider> AlgProviders
        {
            get
            {
                lock (_videoProcessAlgs) {
                    // Returns a copy so callers can enumerate without holding the lock while
                    // frames are processed.
                    return _videoProcessAlgs.ToArray();
                }
            }
        }

        /// <summary>
        /// Преобразователя потока видео.
        /// </summary>
        /// <param name="algs">Алгоритмы</param>
        public VideoStreamConverter2(params IVideoProcessAlgProvider[] algs)
        {
            // Null entries are skipped here, whereas AddVideoProcessALg rejects null through
            // Verify.
            foreach (var alg in algs) {
                if (alg != null) {
                    AddVideoProcessALg(alg);
                }
            }

            OnlyBWMatrix = false;
            _output = new OutputVideoSource();
        }

        /// <summary>
        /// Добавить алгоритм обработки видеопотока.
        /// </summary>
        /// <param name="alg">Алгоритм для обработки видеопотока.</param>
        public void AddVideoProcessALg(IVideoProcessAlgProvider alg)
        {
            Verify.Argument.IsNotNull(alg, "alg");

            lock (_videoProcessAlgs) {
                // There is no duplicate check: an algorithm added twice runs twice per frame, and
                // one RemoveVideoProcessALg call removes only its first occurrence.
                _videoProcessAlgs.Add(alg);
            }
        }

        /// <summary>
        /// Удалить алгоритм обработки видеопотока.
        /// </summary>
        /// <param name="alg">Алгоритм для обработки видеопотока.</param>
        public void RemoveVideoProcessALg(IVideoProcessAlgProvider alg)
        {
            if (alg != null) {
                lock (_videoProcessAlgs) {
                    _videoProcessAlgs.Remove(alg);
                }
            }
        }

        /// <summary>
        /// Создать коллекцию для настроек алгоритмов обработки.
        /// </summary>
        public IEnumerable<ISetupControl> CreateSetupControls()
        {
            var list = new List<ISetupControl>();

            int number = 1;

            // Works on an array copy of the list, so the calls into the algorithms below run over
            // a snapshot.
            foreach (var alg in _videoProcessAlgs.ToArray()) {
                try {
                    if (alg != null) {
                        // Each algorithm gets its own provider built from the full algorithm
                        // snapshot, the algorithm itself and a matrix type chosen by OnlyBWMatrix,
                        // tied to the current input, which may be null.
                        var dummy =
                            new DummyImageProvider2(
                                AlgProviders, alg, 
                                OnlyBWMatrix ? MatrixType.Matrix : MatrixType.ColorMatrix)
                            { OriginalImageProvider = _input };

                        var controls = alg.CreateSetupControls(dummy);
                        if (controls != null) {
                            foreach (var control in controls) {
                                if (control != null) {
                                    // Every control must be a WinForms Control; otherwise the cast
                                    // throws and is logged below, and the algorithm's remaining
                                    // controls are dropped while ones already added stay.
                                    var setupControl = (Control)control;
                                    // The counter runs across all algorithms: with two controls
                                    // from the first and one from the second, their titles get
                                    // (1), (2) and (3) in front of the original text.
                                    setupControl.Text = string.Format("({0}) {1}", number++, setupControl.Text);
                                    list.Add(control);
                                }
                            }
                        }
                    }
                } catch (Exception exc) when (!exc.IsCritical()) {
                    // A failing algorithm is logged and skipped; the others still contribute
                    // controls.
                    Log.Error("VideoProcess.CreateSetupControls : " + alg, exc);
                }
            }

            return list;
        }

        /// <summary>
        /// Обработка полного одного кадра видеопотока.
        /// </summary>
        /// <param name="args"></param>
        private void UpdateOutputMatrix(MatrixUpdatedEventArgs args)
        {
            IImageMatrix matrix = _matrix;

            // Holding the lock for the whole chain makes add and remove wait until the current
            // frame is finished.
            lock (_videoProcessAlgs) {
                foreach (var videoProcessAlg in _videoProcessAlgs) {
                    try {
                        if (videoProcessAlg != null) {
                            // With algorithms A, B and C where B returns false, A's result is
                            // copied into the frame, B's result is discarded, and C works on A's
                            // output.
                            if (videoProcessAlg.Process(matrix, _result)) {
                                _result.CopyTo(matrix);
                            }
                        }
                    } catch (Exception exc) when (!exc.IsCritical()) {
                        // An exception from one algorithm is logged and the chain continues with
                        // the frame as it stood.
                        Log.Error("VideoProcess.UpdateOutputMatrix : " + videoProcessAlg, exc);
                    }
                }
            }

            // Sent outside the lock; the output receives the converter's own frame buffer.
            _output.SendMatrix(matrix, args);
        }

        private void AttachToSource(IImageProvider imageProvider)
        {
            // Must run first so the matrix handed to the source is of a type it supports; it may
            // replace both buffers.
            ChangeMatrixNeedVideoSource(imageProvider);
            imageProvider.AttachMatrix(_matrix);
            imageProvider.MatrixUpdated += InputOnMatrixUpdated;
        }

        private void DetachFromSource(IImageProvider imageProvider)
        {
            imageProvider.DetachMatrix(_matrix);
            imageProvider.MatrixUpdated -= InputOnMatrixUpdated;
        }

        private void ChangeMatrixNeedVideoSource(IImageProvider imageProvider)
        {
            // Black-and-white mode accepts only Matrix; otherwise ColorMatrix is preferred, with
            // Matrix as fallback. Buffers are recreated only when the current type differs, so
            // reattaching a source of the same kind reuses them.
            if (OnlyBWMatrix) {
                if (imageProvider.MatrixSupported(typeof (Matrix))) {
                    if (!(_matrix is Matrix)) {
                        _matrix = new Matrix();
                        _result = new Matrix();
                    }
                } else
                    throw new InvalidOperationException(
                        "Input videosource not supported necessary matrix type.");
            } else {
                if (imageProvider.MatrixSupported(typeof (ColorMatrix))) {
                    if (!(_matrix is ColorMatrix)) {
                        _matrix = new ColorMatrix();
                        _result = new ColorMatrix();
                    }
                } else if (imageProvider.MatrixSupported(typeof (Matrix))) {
                    if (!(_matrix is Matrix)) {
                        _matrix = new Matrix();
                        _result = new Matrix();
                    }
                } else
                    throw new InvalidOperationException(
                        "Input videosource not supported necessary matrix type.");
            }
        }


        /// <summary>
        /// Handler for the source's frame event; non-critical exceptions, including those from the
        /// output, are logged here so they do not reach the source, while critical ones propagate.
        /// </summary>
        private void InputOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            try {
                UpdateOutputMatrix(args);
            } catch (Exception exc) when (!exc.IsCritical()) {
                Log.Warn("Process() or Process2() fail.", exc);
            }
        }
    }
}
