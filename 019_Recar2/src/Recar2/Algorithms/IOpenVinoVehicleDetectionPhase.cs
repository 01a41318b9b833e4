/*
 * Declares a phase contract for vehicle detection: a referenced image yields a read-only list of
 * results, while a matrix yields a single result.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using System.Collections.Generic;

namespace Recar2.Algorithms
{
	public interface IOpenVinoVehicleDetectionPhase : IPhase
	{
		IReadOnlyList<OpenVinoVehicleDetectionResult> Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData metaData = null);
		DetectionResult DetectVehicle(Matrix matrix);
	}
}
