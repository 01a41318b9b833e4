/*
 * Provides the OpenVINO-backed phases and the factories that create them: each factory builds a
 * fresh phase per requester, over models taken from the shared models provider. OpenVinoInference
 * runs a model on one image region and returns its outputs as float arrays. The vehicle type and
 * special transport classifiers softmax those outputs and map the best index to an enum. The YOLO
 * detector decodes region layers into plate boxes, and the corners detector refines each incoming
 * detection over repeated launches. The LPR recognizer decodes every LPR model's output step by
 * step into a plate string that must match the model's pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.OpenVINO;
using Dalledor.OpenVINO;
using Dalledor.Primitives;
using Recar2.Models;

namespace Recar2.Algorithms;

// The OpenVINO phases PPAPhasesFactory creates, each over its model from IOpenVinoModelsProvider (ids in
// ModelsType). A model that is missing or does not load (no device) leaves its phase answering "nothing":
// null detections, an empty reading, an Undefined classification, as the strategies and CompositeAlgorithm
// expect.

public sealed class VehicleTypeClassificationPhaseFactory : IPhaseFactory<IVehicleTypeClassificationPhase>
{
	private readonly IOpenVinoModelsProvider _modelsProvider;

	public VehicleTypeClassificationPhaseFactory(IParametersProvider<VehicleTypeClassifierParameters> parametersProvider, IOpenVinoModelsProvider modelsProvider)
	{
		Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
		Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));
		_modelsProvider = modelsProvider;
	}

	/// <summary>
	/// Each call returns a new classifier; requester only labels its log messages.
	/// </summary>
	public IVehicleTypeClassificationPhase CreatePhase(string requester) => new VehicleTypeClassifier(_modelsProvider, requester);
}

public sealed class YoloPlateDetectionPhaseFactory : IPhaseFactory<IYoloPlateDetectionPhase>
{
	private readonly IParametersProvider<YoloPlateDetectorParameters> _parametersProvider;
	private readonly IOpenVinoModelsProvider _modelsProvider;

	public YoloPlateDetectionPhaseFactory(IParametersProvider<YoloPlateDetectorParameters> parametersProvider, IOpenVinoModelsProvider modelsProvider)
	{
		Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
		Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));
		_parametersProvider = parametersProvider;
		_modelsProvider = modelsProvider;
	}

	/// <summary>
	/// The detector reads Parameters on each Process call, so threshold changes apply from the next
	/// frame on.
	/// </summary>
	public IYoloPlateDetectionPhase CreatePhase(string requester) => new YoloPlateDetector(_modelsProvider, _parametersProvider, requester);
}

public sealed class PlateCornersDetectionPhaseFactory : IPhaseFactory<IPlateCornersDetectionPhase>
{
	private readonly IParametersProvider<PlateCornersDetectorParameters> _parametersProvider;
	private readonly IOpenVinoModelsProvider _modelsProvider;

	public PlateCornersDetectionPhaseFactory(IParametersProvider<PlateCornersDetectorParameters> parametersProvider, IOpenVinoModelsProvider modelsProvider)
	{
		Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
		Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));
		_parametersProvider = parametersProvider;
		_modelsProvider = modelsProvider;
	}

	/// <summary>
	/// Same pattern as the YOLO factory: parameters are read per frame by the phase.
	/// </summary>
	public IPlateCornersDetectionPhase CreatePhase(string requester) => new PlateCornersDetector(_modelsProvider, _parametersProvider, requester);
}

public sealed class LprNetPhaseFactory : IPhaseFactory<ILprNetPhase>
{
	private readonly IOpenVinoModelsProvider _modelsProvider;

	public LprNetPhaseFactory(IOpenVinoModelsProvider modelsProvider)
	{
		Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));
		_modelsProvider = modelsProvider;
	}

	/// <summary>
	/// No model id is bound here; the recognizer enumerates the LPR models again on each Process
	/// call.
	/// </summary>
	public ILprNetPhase CreatePhase(string requester) => new LprNetRecognizer(_modelsProvider, requester);
}

public sealed class SpecialTransportClassifyFactory : IPhaseFactory<ISpecialTransportClassifyPhase>
{
	private readonly IOpenVinoModelsProvider _modelsProvider;

	public SpecialTransportClassifyFactory(IOpenVinoModelsProvider modelsProvider)
	{
		Verify.Argument.IsNotNull(modelsProvider, nameof(modelsProvider));
		_modelsProvider = modelsProvider;
	}

	public ISpecialTransportClassifyPhase CreatePhase(string requester) => new SpecialTransportClassifier(_modelsProvider, requester);
}

/// <summary>
/// Runs a model on one region of an image: the region is scaled into the input blob, and each output is
/// copied out as floats. Null when the model is absent or does not load.
/// </summary>
internal static class OpenVinoInference
{
	/// <summary>
	/// Returns null when the model is absent or disposed, or has no executable network and fails to
	/// initialize. Otherwise it creates a new infer request per call and fills only the first
	/// input.
	/// </summary>
	public static float[][]? Run(OpenVinoModel? model, ImageData image, Rectangle roi, ImageConversionFlags flags = ImageConversionFlags.None)
	{
		if (model is null || model.IsDisposed || (model.ExecutableNetwork is null && !model.TryInitialize()))
			return null;

		var network = model.CnnNetwork!;
		using var inferRequest = model.ExecutableNetwork!.CreateInferRequest();
		// The input blob is released as soon as the region has been converted into it, before
		// Infer runs.
		using (var inputBlob = inferRequest.GetBlob(network.Inputs[0].Name))
			ImageConverter.Convert(image, ref roi, inputBlob, 0, flags);

		inferRequest.Infer();

		var outputs = new float[network.Outputs.Count][];
		for (var i = 0; i < outputs.Length; i++)
		{
			using var blob = inferRequest.GetBlob(network.Outputs[i].Name);
			var dims = blob.GetDimensions();
			// Zero dimensions count as 1, so dims 1×10×0×0 give 10 floats. That many floats are
			// copied from the blob's buffer.
			var length = Math.Max(1, dims.Dimension0) * Math.Max(1, dims.Dimension1) * Math.Max(1, dims.Dimension2) * Math.Max(1, dims.Dimension3);
			outputs[i] = new float[length];
			Marshal.Copy(blob.GetBuffer(), outputs[i], 0, length);
		}

		return outputs;
	}

	/// <summary>
	/// Strict &gt; keeps the lowest index on ties: [0.2, 0.5, 0.5] gives 1.
	/// </summary>
	public static int ArgMax(float[] values)
	{
		var index = 0;
		for (var i = 1; i < values.Length; i++)
		{
			if (values[i] > values[index])
				index = i;
		}

		return index;
	}
}

internal sealed class VehicleTypeClassifier : OpenVinoClassifier<VehicleTypeClassificationResult>, IVehicleTypeClassificationPhase
{
	public VehicleTypeClassifier(IOpenVinoModelsProvider modelsProvider, string requester)
		: base(ModelsType.VehicleType, modelsProvider, PixelMode.Absolute, NormalizationMethod.None, requester)
	{
	}

	public VehicleTypeClassificationResult ClassifyVehicleType(IReadOnlyReference<ImageData> frameReference, OpenVinoClassifierOptions? options = null)
	{
		Verify.Argument.IsNotNull(frameReference, nameof(frameReference));

		var image = frameReference.Value;
		options ??= new OpenVinoClassifierOptions();
		// The zone is a fraction of the frame: zone (0.25, 0, 0.5, 1) on a 1920×1080 frame gives
		// (480, 0, 960, 1080). The intersection then clips it to the image.
		var zone = options.RecognitionZoneF;
		var roi = Rectangle.Intersect(
			new Rectangle((int)(zone.X * image.Width), (int)(zone.Y * image.Height), (int)(zone.Width * image.Width), (int)(zone.Height * image.Height)),
			ImageConverter.FullImageROI(image));

		// A format the caller has the classifier read as Y8 is read by its luma plane.
		var flags = options.FormatConverter?.Invoke(image.Format) == ImageDataFormat.Y8
			? ImageConversionFlags.IgnoreColorForYUVPlanarFormats
			: ImageConversionFlags.None;

		return Classify(image, roi, flags);
	}

	/// <summary>
	/// Classifies the whole frame without conversion flags.
	/// </summary>
	public override VehicleTypeClassificationResult Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData? metaData = null)
	{
		Verify.Argument.IsNotNull(image, nameof(image));
		return Classify(image.Value, ImageConverter.FullImageROI(image.Value));
	}

	/// <summary>
	/// The first output scores the types, the second (if any) the sides, each in the order of the enums after
	/// Undefined.
	/// </summary>
	private VehicleTypeClassificationResult Classify(ImageData image, Rectangle roi, ImageConversionFlags flags = ImageConversionFlags.None)
	{
		// An empty region, such as a zone wholly outside the frame, returns Undefined without
		// running the model.
		if (roi.Width <= 0 || roi.Height <= 0)
			return VehicleTypeClassificationResult.Undefined;

		var outputs = OpenVinoInference.Run(Model, image, roi, flags);
		if (outputs is null)
		{
			Log.Warn($"{Requester}: vehicle type model is not available.");
			return VehicleTypeClassificationResult.Undefined;
		}

		// Confidence is the softmax probability of the chosen type. The +1 skips Undefined, so
		// index 2 becomes the enum value 3.
		var types = outputs[0].Softmax();
		var type = OpenVinoInference.ArgMax(types);
		var side = VehicleSide.Undefined;
		// Side stays Undefined unless the model has a second output.
		if (outputs.Length > 1)
			side = (VehicleSide)(OpenVinoInference.ArgMax(outputs[1].Softmax()) + 1);

		return new VehicleTypeClassificationResult((VehicleType)(type + 1), side, types[type]);
	}
}

internal sealed class SpecialTransportClassifier : OpenVinoClassifier<SpecialTransportResult>, ISpecialTransportClassifyPhase
{
	public SpecialTransportClassifier(IOpenVinoModelsProvider modelsProvider, string requester)
		: base(ModelsType.SpecialTransport, modelsProvider, PixelMode.Absolute, NormalizationMethod.None, requester)
	{
	}

	/// <summary>
	/// The interface call forwards with no metadata.
	/// </summary>
	SpecialTransportResult ISpecialTransportClassifyPhase.Process(IReadOnlyReference<ImageData> frameReference) => Process(frameReference);

	/// <summary>
	/// Class 0 of the network is an ordinary vehicle, which gives the default result.
	/// </summary>
	public override SpecialTransportResult Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData? metaData = null)
	{
		Verify.Argument.IsNotNull(image, nameof(image));

		var outputs = OpenVinoInference.Run(Model, image.Value, ImageConverter.FullImageROI(image.Value));
		if (outputs is null)
		{
			Log.Warn($"{Requester}: special transport model is not available.");
			return default;
		}

		var scores = outputs[0].Softmax();
		var index = OpenVinoInference.ArgMax(scores);
		// Unlike the vehicle type, a nonzero index is cast to SpecialTransportType directly,
		// without an offset.
		return index == 0 ? default : new SpecialTransportResult((SpecialTransportType)index, scores[index]);
	}
}

internal sealed class YoloPlateDetector : OpenVinoClassifier<IReadOnlyList<YoloResult>?>, IYoloPlateDetectionPhase
{
	private readonly IParametersProvider<YoloPlateDetectorParameters> _parametersProvider;

	public YoloPlateDetector(IOpenVinoModelsProvider modelsProvider, IParametersProvider<YoloPlateDetectorParameters> parametersProvider, string requester)
		: base(ModelsType.PlateDetector, modelsProvider, PixelMode.Absolute, NormalizationMethod.None, requester)
	{
		_parametersProvider = parametersProvider;
	}

	public override IReadOnlyList<YoloResult>? Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData? metaData = null)
	{
		Verify.Argument.IsNotNull(image, nameof(image));

		var model = Model;
		// Returns null, not an empty list, when the model cannot be used.
		if (model is null || model.IsDisposed || (!IsInitialized && !model.TryInitialize()))
		{
			Log.Warn($"{Requester}: plate detector model is not available.");
			return null;
		}

		var parameters = _parametersProvider.Parameters;
		var network = model.CnnNetwork!;
		using var inferRequest = model.ExecutableNetwork!.CreateInferRequest();
		using var inputBlob = inferRequest.GetBlob(network.Inputs[0].Name);

		var roi = ImageConverter.FullImageROI(image.Value);
		// A copy is taken because Convert receives roi by ref. The decoder needs the full-image
		// rectangle to map boxes back onto the frame.
		var fullRoi = roi;
		ImageConverter.Convert(image.Value, ref roi, inputBlob, 0);
		// The network's input size, which the decoder uses to scale boxes from input space to the
		// frame.
		var inputSize = ImageConverter.GetSize(inputBlob.Layout, inputBlob.GetDimensions());

		inferRequest.Infer();

		// Every output that is a YOLO region layer adds its boxes; the decoder suppresses overlaps across them.
		var decoder = new YoloOutputsDecoder();
		// The appended blobs are kept so they can all be disposed in finally, even if decoding
		// throws.
		var blobs = new List<Blob>();
		try
		{
			for (var i = 0; i < network.Outputs.Count; i++)
			{
				var name = network.Outputs[i].Name;
				// Outputs that NetworkInfo does not describe as YOLO region layers are skipped.
				// Without NetworkInfo, no layer is appended.
				if (model.NetworkInfo is not null && Dalledor.OpenVINO.Yolo.TryGetOutputParameters(model.NetworkInfo, name, out var region))
				{
					var blob = inferRequest.GetBlob(name);
					blobs.Add(blob);
					decoder.AppendLayer(blob, region);
				}
			}

			// ToArray runs the decoding to completion before finally disposes the blobs the
			// decoder was given.
			return decoder.Decode(inputSize, fullRoi, parameters.ConfidenceThreshold, parameters.IouThreshold).ToArray();
		}
		finally
		{
			foreach (var blob in blobs)
				blob.Dispose();
		}
	}
}

internal sealed class PlateCornersDetector : OpenVinoClassifier<IReadOnlyList<PlateCornersDetectionResult>?>, IPlateCornersDetectionPhase
{
	private readonly IParametersProvider<PlateCornersDetectorParameters> _parametersProvider;

	public PlateCornersDetector(IOpenVinoModelsProvider modelsProvider, IParametersProvider<PlateCornersDetectorParameters> parametersProvider, string requester)
		: base(ModelsType.CornersDetector, modelsProvider, PixelMode.Absolute, NormalizationMethod.None, requester)
	{
		_parametersProvider = parametersProvider;
	}

	/// <summary>
	/// Each detection is widened by the expansions and searched for corners; each further launch searches
	/// around the previous result again, and the launches' results are averaged. Results below the
	/// confidence threshold are dropped.
	/// </summary>
	public override IReadOnlyList<PlateCornersDetectionResult>? Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData? metaData = null)
	{
		Verify.Argument.IsNotNull(image, nameof(image));

		var model = Model;
		if (model is null || model.IsDisposed || (!IsInitialized && !model.TryInitialize()))
		{
			Log.Warn($"{Requester}: plate corners model is not available.");
			return null;
		}

		var parameters = _parametersProvider.Parameters;
		var full = ImageConverter.FullImageROI(image.Value);
		var results = new List<PlateCornersDetectionResult>();

		// With no metadata or no detections the result is an empty list; null is returned only
		// when the model is unavailable.
		foreach (var detection in metaData?.BoundDetections ?? Enumerable.Empty<BoundDetection>())
		{
			var launches = new List<PlateCornersDetectionResult>();
			var bounds = detection.Rectangle;
			// Example: bounds 100×20 with ExpandHorizontal 0.1 and ExpandVertical 0.5 give dx 10
			// and dy 10, so the ROI is (x-10, y-10, 120, 40), clipped to the frame. The next
			// launch expands around the corners just found. An empty ROI or a failed detection
			// ends the loop, and earlier launches are kept.
			for (var launch = 0; launch < parameters.LaunchesCount; launch++)
			{
				var dx = (int)(bounds.Width * parameters.ExpandHorizontal);
				var dy = (int)(bounds.Height * parameters.ExpandVertical);
				var roi = Rectangle.Intersect(new Rectangle(bounds.X - dx, bounds.Y - dy, bounds.Width + 2 * dx, bounds.Height + 2 * dy), full);
				if (roi.Width <= 0 || roi.Height <= 0)
					break;

				var found = Detect(model, image.Value, roi);
				if (found is null)
					break;

				launches.Add(found.Value);
				bounds = found.Value.Bounds;
			}

			if (launches.Count == 0)
				continue;

			// Launches are averaged first; a missing mean, or one under ConfidenceThreshold, drops
			// the detection.
			var mean = PlateCornersDetectionResult.Mean(launches);
			if (mean is null || mean.Value.Confidence < parameters.ConfidenceThreshold)
				continue;

			// metaData is non-null here, since otherwise the loop had no detections. A stencil
			// type given in the metadata wins unless it is Undefined.
			var stencilType = metaData!.PlateStencilType == PlateStencilType.Undefined ? mean.Value.PlateStencilType : metaData.PlateStencilType;
			// The result keeps the original detection's rectangle and confidence alongside the
			// refined corners.
			results.Add(new PlateCornersDetectionResult(mean.Value.Coords, mean.Value.Bounds, stencilType, mean.Value.Confidence,
				detection.Rectangle, detection.Confidence));
		}

		return results;
	}

	/// <summary>
	/// One inference on roi. The roi that Convert may have adjusted is the one passed to the
	/// decoder, so the points map onto the region that was actually converted.
	/// </summary>
	private static PlateCornersDetectionResult? Detect(OpenVinoModel model, ImageData image, Rectangle roi)
	{
		var network = model.CnnNetwork!;
		using var inferRequest = model.ExecutableNetwork!.CreateInferRequest();
		using (var inputBlob = inferRequest.GetBlob(network.Inputs[0].Name))
			ImageConverter.Convert(image, ref roi, inputBlob, 0);

		inferRequest.Infer();

		using var outputBlob = inferRequest.GetBlob(network.Outputs[0].Name);
		return outputBlob.CreateQPointNetOutputDecoder().Decode(roi);
	}
}

/// <summary>
/// Reads a plate with every LPR model the provider has (ids starting with <see cref="ModelsType.LPR"/>).
/// Each output step scores the model's vocabulary plus a blank (last); the best class of each step is
/// taken, repeats and blanks are dropped, the model's replacements applied, and a reading that does not
/// match the model's pattern is discarded.
/// </summary>
internal sealed class LprNetRecognizer : ILprNetPhase, IDisposable
{
	private static readonly Dalledor.Diagnostics.Logs.ILog Log = Dalledor.Diagnostics.Logs.LogManager.GetLog(typeof(LprNetRecognizer));
	private readonly IOpenVinoModelsProvider _modelsProvider;
	private readonly string _requester;

	public LprNetRecognizer(IOpenVinoModelsProvider modelsProvider, string requester)
	{
		_modelsProvider = modelsProvider;
		_requester = requester;
	}

	public bool IsDisposed { get; private set; }

	public void Dispose() => IsDisposed = true;

	public IReadOnlyList<PlateRecognitionResult> Process(IReadOnlyReference<ImageData> plateImage, PlateStencilType plateStencilType)
	{
		Verify.Argument.IsNotNull(plateImage, nameof(plateImage));

		var results = new List<PlateRecognitionResult>();
		// Model ids are matched by ordinal prefix. Each usable model adds at most one result, so
		// the list may be empty.
		foreach (var id in _modelsProvider.GetIdModels().Where(id => id.StartsWith(ModelsType.LPR, StringComparison.Ordinal)))
		{
			var model = _modelsProvider.GetModel(id);
			var outputs = OpenVinoInference.Run(model, plateImage.Value, ImageConverter.FullImageROI(plateImage.Value));
			if (outputs is null)
			{
				Log.Warn($"{_requester}: LPR model {id} is not available.");
				continue;
			}

			// Only the first output is decoded, and the provider's weight for the id is attached
			// to the result.
			var result = Decode(model, outputs[0], plateStencilType, _modelsProvider.GetWeight(id));
			if (result is not null)
				results.Add(result);
		}

		return results;
	}

	private static PlateRecognitionResult? Decode(OpenVinoModel model, float[] output, PlateStencilType plateStencilType, float weight)
	{
		// The blank class comes after the vocabulary: 22 symbols give 23 classes with blank 22,
		// and 23 × 88 floats give 88 steps. A length that is not a multiple of the class count
		// returns null.
		var classes = model.Vocabulary.Count + 1;
		var blank = classes - 1;
		if (output.Length % classes != 0)
			return null;

		var symbols = new List<Symbol>();
		// previous starts as blank so that the first real symbol is kept. Only adjacent repeats
		// collapse, so steps A, A, blank, A, 7 read "AA7".
		var previous = blank;
		for (var step = 0; step < output.Length / classes; step++)
		{
			var scores = new float[classes];
			Array.Copy(output, step * classes, scores, 0, classes);
			scores = scores.Softmax();
			var index = OpenVinoInference.ArgMax(scores);
			if (index != blank && index != previous)
			{
				var symbol = model.Vocabulary[index];
				// The replacement is applied after collapsing. The symbol's index is its position
				// in the reading, not its step.
				if (model.ReplaceSymbols.TryGetValue(symbol, out var replacement))
					symbol = replacement;
				symbols.Add(new Symbol(symbol, symbols.Count, Rectangle.Empty, scores[index], Symbol.RecogSource.Neuronet));
			}

			previous = index;
		}

		var number = string.Concat(symbols.Select(s => s.Char));
		// An empty reading, or one that fails the model's pattern, gives no result.
		if (symbols.Count == 0 || !model.ModelRegex.IsMatch(number))
			return null;

		// Confidence is the mean of the symbols' softmax maxima, and the stencil type is stored by
		// its name.
		return new PlateRecognitionResult(model.Id, plateStencilType.ToString(), symbols.ToArray(), symbols.Average(s => s.Confidence), weight);
	}
}
