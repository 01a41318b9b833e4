/*
 * Gathers the six parameter sets that drive a video channel's processing: the kernel's decision
 * helper and its known plates algorithm, plus the channel's process unit and the decision phase,
 * plate recognition phase and composite algorithm of its composite configuration. GetSnapshot and
 * GetDefaultsSnapshot bundle the current or default values into one Parameters object, and
 * SetSnapshot writes such an object back to the same six places. Typed properties expose each
 * source separately. The Get...Settings methods build a settings object on first request, fill it
 * from the current parameters and cache it.
 */
using Dalledor;
using Dalledor.AppServices;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;

namespace Recar2.Core.UI
{
    internal sealed class ProcessUnitConfigurationContext
    {
        /// <summary>
        /// These hold references to the live configurations. Every snapshot, source property and
        /// settings getter reads through them when called, so each one sees changes made since
        /// construction.
        /// </summary>
        private readonly DecisionHelperConfiguration _decisionHelperConfiguration;
        private readonly ProcessUnitConfiguration _processUnitConfiguration;

        /// <summary>
        /// Each cache stays null until its getter is first called. Nothing in this class clears a
        /// cache or fetches again, so later calls return the same object, holding whatever it was
        /// given on that first fetch.
        /// </summary>
        private ProcessUnitSettings _processUnitSettings;
        private DecisionAlgSettings _decisionAlgSettings;
        private DecisionHelperSettings _decisionHelperSettings;
        private RecogStencilAlgSettings _recogStencilAlgSettings;
        private CompositeAlgorithmSettings _compositeAlgSettings;
        private KnownPlatesAlgorithmSettings _knownPlatesAlgorithmSettings;

        /// <summary>
        /// The argument order must match the Parameters constructor exactly. All six types are
        /// distinct, so a swap would fail to compile unless the constructor's signature changed.
        /// </summary>
        public Parameters GetSnapshot()
        {
            return new Parameters(_decisionHelperConfiguration.Parameters,
                _processUnitConfiguration.Parameters,
                _processUnitConfiguration.CompositeConfiguration.DecisionPhaseConfiguration.Parameters,
                _processUnitConfiguration.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Parameters,
                _processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters,
                _decisionHelperConfiguration.KnownPlatesAlgorithmConfiguration.Parameters
            );
        }
        /// <summary>
        /// Mirrors GetSnapshot member for member, but reads each source's Defaults instead of its
        /// Parameters.
        /// </summary>
        public Parameters GetDefaultsSnapshot()
        {
            return new Parameters(_decisionHelperConfiguration.Defaults,
                _processUnitConfiguration.Defaults,
                _processUnitConfiguration.CompositeConfiguration.DecisionPhaseConfiguration.Defaults,
                _processUnitConfiguration.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Defaults,
                _processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration.Defaults,
                _decisionHelperConfiguration.KnownPlatesAlgorithmConfiguration.Defaults
            );
        }
        /// <summary>
        /// Writes the six sets in the same order as GetSnapshot reads them, each through the owning
        /// configuration's Parameters setter. A null snapshot throws on the first line, before any
        /// set has been written.
        /// </summary>
        public void SetSnapshot(Parameters snapshot)
        {
            _decisionHelperConfiguration.Parameters = snapshot.DecisionHelper;
            _processUnitConfiguration.Parameters = snapshot.ProcessUnit;
            _processUnitConfiguration.CompositeConfiguration.DecisionPhaseConfiguration.Parameters = snapshot.DecisionAlg;
            _processUnitConfiguration.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Parameters = snapshot.RecogStencilAlg;
            _processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters = snapshot.CompositeAlg;
            _decisionHelperConfiguration.KnownPlatesAlgorithmConfiguration.Parameters = snapshot.KnownPlatesAlgorithm;
        }

        /// <summary>
        /// These six properties return the same objects that the snapshot methods read, typed as
        /// IParametersSource of the matching parameter class.
        /// </summary>
        public IParametersSource<DecisionHelperParameters> DecisionHelperParametersSource
        {
            get { return _decisionHelperConfiguration; }
        }
        public IParametersSource<ProcessUnitParameters> ProcessUnitParametersSource
        {
            get { return _processUnitConfiguration; }
        }
        public IParametersSource<DecisionAlgParameters> DecisionAlgParametersSource
        {
            get { return _processUnitConfiguration.CompositeConfiguration.DecisionPhaseConfiguration; }
        }
        public IParametersSource<RecogStencilAlgParameters> RecogStencilAlgParametersSource
        {
            get { return _processUnitConfiguration.CompositeConfiguration.PlateRecognitionPhaseConfiguration; }
        }
        public IParametersSource<CompositeAlgorithmParameters> CompositeAlgParametersSource
        {
            get { return _processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration; }
        }
        public IParametersSource<KnownPlatesAlgorithmParameters> KnownPlatesAlgorithmParametersSource
        {
            get { return _decisionHelperConfiguration.KnownPlatesAlgorithmConfiguration; }
        }


        /// <summary>
        /// The first call creates the settings from the process unit's DefaultPreset, then Fetch
        /// loads the current parameters. Every later call skips both steps and returns the cached
        /// object.
        /// </summary>
        public ProcessUnitSettings GetProcessUnitSettings()
        {
            if (null == _processUnitSettings)
            {
                _processUnitSettings = new ProcessUnitSettings(_processUnitConfiguration.DefaultPreset);
                _processUnitSettings.Fetch(_processUnitConfiguration.Parameters);
            }
            return _processUnitSettings;
        }
        public DecisionAlgSettings GetDecisionAlgSettings()
        {
            if (null == _decisionAlgSettings)
            {
                // Unlike the process unit, this settings object is built from the source's
                // Defaults.
                var parametersSource = _processUnitConfiguration.CompositeConfiguration.DecisionPhaseConfiguration;
                _decisionAlgSettings = new DecisionAlgSettings(parametersSource.Defaults);
                _decisionAlgSettings.Fetch(parametersSource.Parameters);
            }
            return _decisionAlgSettings;
        }
        public DecisionHelperSettings GetDecisionHelperSettings()
        {
            if (null == _decisionHelperSettings)
            {
                _decisionHelperSettings = new DecisionHelperSettings(_decisionHelperConfiguration.Defaults);
                _decisionHelperSettings.Fetch(_decisionHelperConfiguration.Parameters);
            }
            return _decisionHelperSettings;
        }
        public KnownPlatesAlgorithmSettings GetKnownPlatesSettings()
        {
            if (null == _knownPlatesAlgorithmSettings)
            {
                // The known plates, recognition and composite settings are created without any
                // defaults argument, so only Fetch supplies their values.
                _knownPlatesAlgorithmSettings = new KnownPlatesAlgorithmSettings();
                _knownPlatesAlgorithmSettings.Fetch(_decisionHelperConfiguration.KnownPlatesAlgorithmConfiguration.Parameters);
            }
            return _knownPlatesAlgorithmSettings;
        }
        public RecogStencilAlgSettings GetRecogSettings()
        {
            if (null == _recogStencilAlgSettings)
            {
                _recogStencilAlgSettings = new RecogStencilAlgSettings();
                _recogStencilAlgSettings.Fetch(_processUnitConfiguration.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Parameters);
            }
            return _recogStencilAlgSettings;
        }
        public CompositeAlgorithmSettings GetCompositeSettings()
        {
            if (null == _compositeAlgSettings)
            {
                _compositeAlgSettings = new CompositeAlgorithmSettings();
                _compositeAlgSettings.Fetch(_processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters);
            }
            return _compositeAlgSettings;
        }
        /// <summary>
        /// Read once in the constructor from the kernel's AdvancedMode, so a later change to that
        /// mode is not reflected here.
        /// </summary>
        public bool IsAdvanced { get; }

        /// <summary>
        /// The decision helper configuration is taken from the channel's kernel, while the process
        /// unit configuration belongs to the channel itself.
        /// </summary>
        public ProcessUnitConfigurationContext(VideoChannel videoChannel)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));

            IsAdvanced = videoChannel.Kernel.AdvancedMode;
            _decisionHelperConfiguration = videoChannel.Kernel.DecisionHelperConfiguration;
            _processUnitConfiguration = videoChannel.ProcessUnitConfiguration;
        }

        /// <summary>
        /// Immutable holder for one value of each of the six parameter sets. The constructor
        /// performs no null checks, so any member may be null, and SetSnapshot would then assign
        /// that null.
        /// </summary>
        public sealed class Parameters
        {
            public DecisionHelperParameters DecisionHelper { get; }
            public ProcessUnitParameters ProcessUnit { get; }
            public DecisionAlgParameters DecisionAlg { get; }
            public RecogStencilAlgParameters RecogStencilAlg { get; }
            public CompositeAlgorithmParameters CompositeAlg { get; }
            public KnownPlatesAlgorithmParameters KnownPlatesAlgorithm { get; }
            public Parameters(
                DecisionHelperParameters decisionHelper,
                ProcessUnitParameters processUnit,
                DecisionAlgParameters decisionAlg,
                RecogStencilAlgParameters recogStencilAlg,
                CompositeAlgorithmParameters compositeAlg,
                KnownPlatesAlgorithmParameters knownPlatesAlgorithm)
            {
                DecisionHelper = decisionHelper;
                ProcessUnit = processUnit;
                DecisionAlg = decisionAlg;
                RecogStencilAlg = recogStencilAlg;
                CompositeAlg = compositeAlg;
                KnownPlatesAlgorithm = knownPlatesAlgorithm;
            }
        }
    }
}
