using Dalledor;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Фабрика детекторов техники
    /// </summary>
    public class OpenVinoVehicleDetectorFactory : IPhaseFactory<IOpenVinoVehicleDetectionPhase>
	{
		private readonly IOpenVinoModelsProvider _openVinoModelsProvider;
		private readonly IParametersProvider<VehicleDetectionAlgorithmParameters> _parametersProvider;
		public OpenVinoVehicleDetectorFactory(IParametersProvider<VehicleDetectionAlgorithmParameters> parametersProvider, IOpenVinoModelsProvider modelsProvider)
		{
			Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
			Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));

			_parametersProvider = parametersProvider;
			_openVinoModelsProvider = modelsProvider;
		}
		/// <summary>
		/// Each phase gets its own detector, with its own tracking state in VehicleDetectionAlgorithms.
		/// </summary>
		public IOpenVinoVehicleDetectionPhase CreatePhase(string requester)=> new OpenVinoVehicleDetector(_openVinoModelsProvider, _parametersProvider, requester);
	}
}
