/*
 * Declares the contracts for a phase-based processing pipeline. A provider exposes one phase
 * instance for each phase kind, and a factory builds a phase by its type for a named requester.
 * Internal strategies turn a context, a matrix pack and a binary mask into variants, or detect a
 * vehicle in a matrix.
 */
using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms
{
    public interface IPPAPhasesProvider
    {
		ConvenientAlgorithm ConvenientAlgorithm { get; }

	    IMotionDetectionPhase       MotionDetectionPhase       { get; }
		IPlateLocalizationPhase     PlateLocalizationPhase     { get; }
		IPlateRecognitionPhase      PlateRecognitionPhase      { get; }

        IDecisionPhase              DecisionPhase              { get; }
        IVehicleTypeClassificationPhase VehicleTypeClassifierPhase { get; }

		IYoloPlateDetectionPhase YoloPlateDetectionPhase { get; }
		IPlateCornersDetectionPhase PlateCornersDetectionPhase { get; }

		ILprNetPhase        LprNetPhase { get; }
        ISpecialTransportClassifyPhase SpecialTransportClassifyPhase { get; }
		
		IOpenVinoVehicleDetectionPhase OpenVinoVehicleDetectionPhase { get; }
    }

	public interface IPPAPhasesFactory
	{
		/// <summary>
		/// The class constraint on T allows an implementation to return null.
		/// </summary>
		T TryCreatePhase<T>(string requester) where T : class, IPhase;
	}

	internal interface IProcessingStrategy
	{
		SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, Dalledor.IPL.Primitives.BinaryMatrix mask);
	}

	internal interface IVehicleDetectionStrategy
	{
		DetectionResult DetectVehicle(Dalledor.Imaging.Matrix matrix);
	}
}
