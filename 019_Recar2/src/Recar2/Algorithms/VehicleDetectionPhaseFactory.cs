using Dalledor.AppServices;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Фабрика экземпляров объекта обнаружения автомобиля по колесу.
    /// </summary>
    public class VehicleDetectionPhaseFactory : IPhaseFactory<IVehicleDetectionPhase>
    {
        /// <summary>
        ///     Инициализирует экземпляр типа <see cref="VehicleDetectionPhaseFactory"/>.
        /// </summary>
        /// <param name="parametersProvider">Provider параметров фазы.</param>
        public VehicleDetectionPhaseFactory(IParametersProvider<VehicleDetectorParameters> parametersProvider)
        {
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            ParametersProvider = parametersProvider;
        }

        /// <summary>
        ///     Provider параметров фазы.
        /// </summary>
        public IParametersProvider<VehicleDetectorParameters> ParametersProvider { get; }

        /// <summary>
        ///     Создает объект обнаружения.
        /// </summary>
        /// <param name="requester">Объект, запросивший создание экземпляра.</param>
        /// <returns>Объект обнаружения.</returns>
        public virtual IVehicleDetectionPhase CreatePhase(string requester) =>
            new VehicleDetector(ParametersProvider);
    }
}
