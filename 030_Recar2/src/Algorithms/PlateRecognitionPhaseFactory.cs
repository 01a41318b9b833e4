/*
 * Builds plate recognition phases: each CreatePhase call creates a new RecogStencilAlg from the
 * three providers captured at construction and the requester string the caller passes in. The
 * factory holds no other state.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Фабрика фаз распознавания полей.
    /// </summary>
    public class PlateRecognitionPhaseFactory : IPhaseFactory<IPlateRecognitionPhase>
    {

        #region Construction

        /// <summary>
        /// Создает класс <see cref="PlateRecognitionPhaseFactory"/>
        /// </summary>
        public PlateRecognitionPhaseFactory([NotNull] IParametersProvider<RecogStencilAlgParameters> parametersProvider
                                          , [NotNull] IModelProvider modelProvider
                                          , [NotNull] IStencilWeightsProvider stencilWeightsProvider)
        {
            // The providers are checked here, once, so every phase created later receives non-null
            // providers. The requester given to CreatePhase is not checked anywhere.
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            Argument.IsNotNull(modelProvider, nameof(modelProvider));
            Argument.IsNotNull(stencilWeightsProvider, nameof(stencilWeightsProvider));

            ParametersProvider = parametersProvider;
            ModelProvider = modelProvider;
            StencilWeightProvider = stencilWeightsProvider;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Провайдер моделей.
        /// </summary>
        [NotNull]
        protected IModelProvider ModelProvider { get; }

        /// <summary>
        /// Провайдер весов шаблонов
        /// </summary>
        [NotNull]
        protected IStencilWeightsProvider StencilWeightProvider { get; }

        /// <summary>
        /// Параметры распознавания
        /// </summary>
        [NotNull]
        public IParametersProvider<RecogStencilAlgParameters> ParametersProvider { get; }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public virtual IPlateRecognitionPhase CreatePhase(string requester)
        {
            // Each call returns a separate instance that builds its own shared resources, and that
            // instance's Dispose releases them. Because the method is virtual, a subclass can
            // return a different phase built from the same protected providers.
            return new RecogStencilAlg(ParametersProvider, ModelProvider, StencilWeightProvider, requester);
        }

        #endregion
    }
}
