/*
 * Adapts a delegate into an IVideoProcessAlgProvider that has no configuration, no setup controls
 * and no frame processor. Each constructor stores one of two delegate shapes. Process prefers the
 * two-argument form, which fills the output itself. Otherwise it calls the one-argument form and
 * copies the matrix it returns into the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.IPL.Settings;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Verify;
using Dalledor.Video;


namespace Dalledor.IPL
{
    /// <summary>
    ///     Алгоритм-заглушка, используемый для тестирования алгоритмов.
    /// </summary>
    /// <remarks>
    ///     Данный класс предназначен только для тестирования. Использовать его в финальной версии не рекомендуется.
    /// </remarks>
    public class DummyVideoProcessAlg2 : IVideoProcessAlgProvider
    {
        /// <summary>
        /// Exactly one of these is set, depending on which constructor ran.
        /// </summary>
        private readonly Func<IImageMatrix, IImageMatrix> _process;
        private readonly Func<IImageMatrix, IImageMatrix, Boolean> _process2;

        public DummyVideoProcessAlg2(Func<IImageMatrix,IImageMatrix> process)
        {
            Argument.IsNotNull(process,"process");
            _process = process;
        }

        public string AlgorithmName
        {
            get
            {
                return "Dummy";
            }
        }

        [System.Obsolete]
        public object Alg
        {
            get
            {
                return null;
            }
        }

        public IVideoFrameProcessor Processor
        {
            get
            {
                return null;
            }
        }

        public string DisplayName { get; set; }

        public DummyVideoProcessAlg2(Func<IImageMatrix,IImageMatrix,bool> process)
        {
            Argument.IsNotNull(process, "process");
            _process2 = process;
        }

        public IEnumerable<ISetupControl> CreateSetupControls(IImageProvider source)
        {
            return Enumerable.Empty<ISetupControl>();
        }

        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            // The two-argument delegate reports success itself, and its return value is passed
            // through unchanged.
            if (_process2 != null) return _process2(input, output);

            // With a null output there is nowhere to copy the result, so the method returns false
            // without calling the delegate.
            if (_process != null && output != null)
            {
                _process(input).CopyTo(output);
                return true;
            }
            return false;
        }

        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration()
        {
            return null;
        }

        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
        {
            get
            {
                return null;
            }

            set {  }
        }
    }
}
