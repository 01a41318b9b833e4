/*
 * Wraps one CorrectDistortionAlg instance so it can be used through the IVideoProcessAlgProvider
 * interface. Each member forwards to that instance, which serves as the frame processor, the
 * setup-control factory and the holder of the configuration. The untyped interface Configuration
 * setter validates the incoming value before passing it on to the typed property.
 */
using System.Collections.Generic;
using Dalledor.Setup;
using Dalledor.Imaging;
using Dalledor.Video;
using Dalledor.Verify;
using Dalledor.IPL.Settings;


namespace Dalledor.IPL
{
    /// <summary>
    ///     Поставщик алгоритма калибровки видеокадров при съемки с максимальных углов поворота камеры.
    /// </summary>
    public class CorrectDistortionAlgProvider : IVideoProcessAlgProvider
    {
        /// <summary>
        /// Shared by Alg, Processor and Configuration, so a configuration set through any of them
        /// reaches the same processor.
        /// </summary>
        private readonly CorrectDistortionAlg _alg;

        [System.Obsolete]
        public object Alg
        {
            get
            {
                return _alg;
            }
        }

        public string AlgorithmName
        {
            get
            {
                return "CorrectDistortion";
            }
        }

        public CorrectDistortionAlgConfiguration Configuration
        {
            get
            {
                return _alg.Configuration;
            }
            set
            {
                _alg.Configuration = value;
            }
        }

        public IVideoFrameProcessor Processor
        {
            get
            {
                return _alg;
            }
        }

        public string DisplayName { get; set; }


        /// <summary>
        /// Lets callers supply an already configured algorithm; a null argument is rejected by the
        /// Argument check.
        /// </summary>
        public CorrectDistortionAlgProvider(CorrectDistortionAlg alg)
        {
            Argument.IsNotNull(alg, "alg");
            _alg = alg;
        }

        public CorrectDistortionAlgProvider()
        {
            _alg = new CorrectDistortionAlg();
        }

        public IEnumerable<ISetupControl> CreateSetupControls(IImageProvider source)
        {
            return _alg.CreateSetupControls(source);
        }

        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            return _alg.Process(input, output);
        }

        /// <summary>
        /// Returns a new configuration and leaves the one held by the algorithm unchanged.
        /// </summary>
        public CorrectDistortionAlgConfiguration CreateDefaultConfiguration()
        {
            return new CorrectDistortionAlgConfiguration();
        }

        /// <summary>
        /// Explicit interface implementation that maps the untyped configuration onto the typed
        /// Configuration property, which in turn forwards to the algorithm.
        /// </summary>
        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.Configuration
        {
            get
            {
                return Configuration;
            }

            set
            {
                Argument.IsNotNull(value, "value");
                Argument.IsOfExactType<CorrectDistortionAlgConfiguration>(value, "value");

                var val = value as CorrectDistortionAlgConfiguration;
                if (value != null)
                    Configuration = val;
            }
        }

        IVideoProcessAlgConfiguration IVideoProcessAlgProvider.CreateDefaultConfiguration()
        {
            return CreateDefaultConfiguration();
        }
    }
}
