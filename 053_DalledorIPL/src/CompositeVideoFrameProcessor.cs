/*
 * Runs each frame through a chain of algorithm providers in order, passing every stage's result to
 * the next and writing the last stage's result into the caller's output. Intermediate results live
 * in a cache of matrices kept between calls and rebuilt only when the number of algorithms or a
 * matrix type changes. Each method reads the algorithm array once through Volatile.Read, so a call
 * works on one snapshot even if algorithms are added or removed meanwhile. Setup controls are
 * built per algorithm, each given a DummyImageProvider2 that wraps the caller's image provider.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Dalledor.IPL
{
    public class CompositeVideoFrameProcessor : IVideoFrameProcessor
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(CompositeVideoFrameProcessor));

        /// <summary>
        /// Null when no algorithms are set (default constructor, RemoveAllAlgorithms); Process and
        /// CreateSetupControls treat null like an empty list, but Algorithms then returns null.
        /// </summary>
        private IVideoProcessAlgProvider[] _algorithms;
        /// <summary>
        /// One intermediate matrix per algorithm except the last, so three algorithms use two
        /// slots; cleared whenever there are zero or one algorithms.
        /// </summary>
        private IImageMatrix[] _outputCache;

        public CompositeVideoFrameProcessor()
        {
        }

        public CompositeVideoFrameProcessor(IEnumerable<IVideoProcessAlgProvider> algorithms)
        {
            Verify.Argument.IsNotNull(algorithms, "algorithms");

            // Null entries are dropped, so the chain never calls a null algorithm.
            _algorithms = algorithms.Where(a => a != null).ToArray();
        }

        public IReadOnlyList<IVideoProcessAlgProvider> Algorithms
        {
            get { return _algorithms; }
        }

        public IEnumerable<ISetupControl> CreateSetupControls(IImageProvider imageProvider, MatrixType preferredMatrixType)
        {
            var setupControls = new List<ISetupControl>();

            var algorithms = Volatile.Read(ref _algorithms);
            if (algorithms != null && algorithms.Any())
            {
                int index = 1;

                foreach (var algorithm in algorithms)
                {
                    try
                    {
                        var dummyImageProvider = new DummyImageProvider2(algorithms, algorithm, preferredMatrixType);
                        dummyImageProvider.OriginalImageProvider = imageProvider;

                        IEnumerable<ISetupControl> controls;
                        
                        if ((controls = algorithm.CreateSetupControls(dummyImageProvider)) != null)
                        {
                            foreach (var control in controls)
                            {
                                if (control != null)
                                {
                                    var someControl = control as System.Windows.Forms.Control;
                                    if (someControl != null)
                                    {
                                        // A blank display name keeps the control's own text;
                                        // otherwise the display name becomes its caption.
                                        if (String.IsNullOrWhiteSpace(algorithm.DisplayName))
                                        {
                                            someControl.Text = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", someControl.Text);
                                        }
                                        else
                                        {
                                            someControl.Text = algorithm.DisplayName;
                                        }
                                    }

                                    setupControls.Add(control);

                                    index++;
                                }
                            }
                        }
                    }
                    catch (Exception ex) when (!ex.IsCritical())
                    {
                        // A failing algorithm is logged and skipped, so the controls of the other
                        // algorithms are still returned.
                        Log.Error(String.Format("VideoProcess.CreateSetupControls : {0}.", algorithm), ex);
                    }
                }
            }

            return setupControls;
        }

        public void AddAlgorithm(IVideoProcessAlgProvider algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, "algorithm");

            ImmutableArray.Add(ref _algorithms, algorithm);
        }

        public bool RemoveAlgorithm(IVideoProcessAlgProvider algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, "algorithm");

            return ImmutableArray.Remove(ref _algorithms, algorithm);
        }

        public void RemoveAllAlgorithms()
        {
            Volatile.Write(ref _algorithms, null);
        }

        /// <summary>
        /// Yields an empty matrix of the same concrete type for the stage to fill; null gives null,
        /// and any type other than Matrix or ColorMatrix throws.
        /// </summary>
        private static IImageMatrix CreateCompatibleMatrix(IImageMatrix matrix)
        {
            if (matrix == null)
                return null;

            if (matrix is Matrix)
                return new Matrix();

            if (matrix is ColorMatrix)
                return new ColorMatrix();
            
            throw new ArgumentException("Unsupported matrix type.", "matrix");
        }

        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Verify.Argument.IsNotNull(input, "input");
            Verify.Argument.IsNotNull(output, "output");

            var algorithms = Volatile.Read(ref _algorithms);
            if (algorithms == null || algorithms.Length == 0)
            {
                _outputCache = null;
                return false;
            }
            
            if (algorithms.Length == 1)
            {
                _outputCache = null;
                return algorithms[0].Process(input, output);
            }
            
            // The cache is reallocated only when the algorithm count changes, e.g. going from 3 to
            // 4 algorithms replaces 2 slots with 3.
            if (_outputCache == null || _outputCache.Length != algorithms.Length - 1)
            {
                _outputCache = new IImageMatrix[algorithms.Length - 1];
            }
            
            var currMatrix = input;
            
            for (int x = 0; x < algorithms.Length - 1; x++)
            {
                var algorithm = algorithms[x];
                var nextMatrix = _outputCache[x];
                
                // A slot is recreated when its type differs from the current input, e.g. after a
                // stage turned a ColorMatrix into a Matrix.
                if (nextMatrix == null || nextMatrix.GetType() != currMatrix.GetType())
                {
                    _outputCache[x] = nextMatrix = CreateCompatibleMatrix(currMatrix);
                }
                
                // When a stage returns false, currMatrix is left unchanged, so the next stage
                // receives the previous result and the failed stage is in effect skipped.
                if (algorithm.Process(currMatrix, nextMatrix))
                {
                    currMatrix = nextMatrix;
                }
                
            }

            if (algorithms[algorithms.Length - 1].Process(currMatrix, output))
            {
                return true;
            }
            
            // If the last stage fails but an earlier one succeeded, the latest intermediate result
            // is copied to output; false means no stage produced anything.
            if (currMatrix != input)
            {
                currMatrix.CopyTo(output);
                return true;
            }

            return false;
        }
    }
}
