/*
 * Detects a vehicle in a frame by taking the convenient algorithm and motion detection phase from
 * the shared resources and handing both, with the frame, to SharedResources.DetectVehicle.
 */
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2.Algorithms;

internal sealed class MotionDetectionStrategy : IVehicleDetectionStrategy
{
	private SharedResources SharedResources { get; }
	private static readonly ILog Log = LogManager.GetCurrentClassLog();

	public MotionDetectionStrategy(SharedResources sharedResources)
	{
		Argument.IsNotNull(sharedResources, nameof(sharedResources));
		SharedResources = sharedResources;
	}
	
	public DetectionResult DetectVehicle(Matrix matrix)
	{
		var convenientAlgorithm = SharedResources.ConvenientAlgorithm;
		var motionDetectionPhase = SharedResources.MotionDetectionPhase;

		// A missing dependency only logs an error and returns the default DetectionResult instead
		// of throwing.
		if (convenientAlgorithm == null)
		{
			Log.Error($"{nameof(ConvenientAlgorithm)} not found.");
			return default;
		}
		
		if (motionDetectionPhase == null)
		{
			Log.Error("MotionDetectionPhase not found.");
			return default;
		}

		return SharedResources.DetectVehicle(matrix, convenientAlgorithm, motionDetectionPhase);
	}
}
