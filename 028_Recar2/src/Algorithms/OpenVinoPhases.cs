using System.Collections.Generic;
using System.Linq;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Algorithms;

/// <summary>
/// Classifies the vehicle on a frame by type (cars, trucks, motorcycles) and by the side it is seen from.
/// </summary>
public interface IVehicleTypeClassificationPhase : IPhase
{
	VehicleTypeClassificationResult ClassifyVehicleType(IReadOnlyReference<ImageData> frameReference, OpenVinoClassifierOptions? options = null);
}

/// <summary>
/// Classifies the vehicle on a frame as a special vehicle (fire, ambulance, police, military, taxi, public transport).
/// </summary>
public interface ISpecialTransportClassifyPhase : IPhase
{
	SpecialTransportResult Process(IReadOnlyReference<ImageData> frameReference);
}

/// <summary>
/// Finds plates on a frame with a YOLO network; null means the network could not run.
/// </summary>
public interface IYoloPlateDetectionPhase : IPhase
{
	IReadOnlyList<YoloResult>? Process(IImageMatrix imageMatrix, OpenVinoProcessMetaData? metaData = null);

	bool IsDisposed { get; }
}

/// <summary>
/// Finds the four corners of each plate given by the metadata's detections; null means the network could not run.
/// </summary>
public interface IPlateCornersDetectionPhase : IPhase
{
	IReadOnlyList<PlateCornersDetectionResult>? Process(IImageMatrix imageMatrix, OpenVinoProcessMetaData? metaData = null);

	bool IsDisposed { get; }
}

/// <summary>
/// Reads the number from a plate image warped to the network input with the LPRNet models.
/// </summary>
public interface ILprNetPhase : IPhase
{
	IReadOnlyList<PlateRecognitionResult> Process(IReadOnlyReference<ImageData> plateImage, PlateStencilType plateStencilType);
}

public enum VehicleType
{
	Undefined,
	Car,
	Truck,
	Motorcycle
}

public enum VehicleSide
{
	Undefined,
	Front,
	Back
}

public enum SpecialTransportType
{
	/// <summary> Not a special vehicle, or not classified. </summary>
	Undefined,
	Fire,
	Ambulance,
	Police,
	Military,
	Taxi,
	PublicTransport
}

/// <summary>
/// The vehicle type and side the classifier found; <see cref="Undefined"/> when nothing was classified.
/// </summary>
public readonly struct VehicleTypeClassificationResult
{
	public static readonly VehicleTypeClassificationResult Undefined = default;

	public VehicleTypeClassificationResult(VehicleType vehicleType, VehicleSide vehicleSide, float confidence)
	{
		VehicleType = vehicleType;
		VehicleSide = vehicleSide;
		Confidence = confidence;
	}

	public VehicleType VehicleType { get; }

	public VehicleSide VehicleSide { get; }

	public float Confidence { get; }

	public override string ToString() => $"{VehicleType}, {VehicleSide} ({Confidence:0.00})";
}

/// <summary>
/// The special vehicle type the classifier found; the default value when none was found.
/// </summary>
public readonly struct SpecialTransportResult
{
	public SpecialTransportResult(SpecialTransportType specialTransportType, float confidence)
	{
		SpecialTransportType = specialTransportType;
		Confidence = confidence;
	}

	public SpecialTransportType SpecialTransportType { get; }

	public float Confidence { get; }

	public override string ToString() => $"{SpecialTransportType} ({Confidence:0.00})";
}

/// <summary>
/// One reading of a plate by an LPRNet model.
/// </summary>
public sealed class PlateRecognitionResult
{
	public static readonly PlateRecognitionResult Undefined = new(string.Empty, string.Empty, new Symbol[0], 0, 0);

	public PlateRecognitionResult(string? modelId, string stencil, Symbol[] symbols, double confidence, double weightModel)
	{
		ModelId = modelId;
		Stencil = stencil;
		Symbols = symbols;
		Confidence = confidence;
		WeightModel = weightModel;
	}

	public string? ModelId { get; }

	public string Stencil { get; }

	public Symbol[] Symbols { get; }

	public string PlateNumber => string.Concat(Symbols.Select(s => s.Char));

	public double Confidence { get; }

	public double WeightModel { get; }

	/// <summary>
	/// Joins the readings of the upper and lower line of a two-line plate: the lower line's symbols follow the
	/// upper's, and the confidence is that of both readings being right.
	/// </summary>
	public static PlateRecognitionResult FromTwoLines(PlateRecognitionResult first, PlateRecognitionResult second)
	{
		var symbols = first.Symbols
			.Concat(second.Symbols.Select((s, i) => s.Clone(first.Symbols.Length + i)))
			.ToArray();

		return new PlateRecognitionResult(first.ModelId, first.Stencil, symbols, first.Confidence * second.Confidence, first.WeightModel);
	}

	public override string ToString() => $"{PlateNumber} ({ModelId}, {Confidence:0.00})";
}
