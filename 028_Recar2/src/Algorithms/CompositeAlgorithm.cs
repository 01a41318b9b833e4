/*
 * Bundles a set of processing phases behind one object that detects vehicles, finds plate
 * variants, feeds a decision phase and runs vehicle classifiers on frames. The constructor builds
 * one SharedResources from the phases provider and gives it to two strategy pickers, one for plate
 * variants and one for vehicle detection. Each call reads the current parameters and picks a
 * strategy from them. Recognition runs once on the raw frame or, when a convenient algorithm
 * exists, on each matrix its converters produce, mapping results back to original coordinates.
 * Decision and classifier calls forward to optional phases and return empty or default results
 * when a phase is absent.
 */
namespace Recar2.Algorithms;

using System.Linq;
using System.Threading;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Recar2.Algorithms.Preprocessing;

public sealed class CompositeAlgorithm : IDisposable
{
	private static readonly ILog Log = LogManager.GetLog(typeof(CompositeAlgorithm));

	/// <summary>
	/// Indicates whether the first frame is being processed.
	/// </summary>
	private bool _isFirstFrameWithMotion = true;

	/// <summary>
	/// Built once in the constructor and shared by both pickers, so the strategies they hand out
	/// work on the same phase instances.
	/// </summary>
	private readonly SharedResources _sharedResources;
	private readonly StrategyPicker _strategyPicker;
	private readonly VehicleDetectionStrategyPicker _vehicleDetectionStrategyPicker;

	/// <summary>
	/// Gets the parameters provider.
	/// </summary>
	[NotNull]
	public IParametersProvider<CompositeAlgorithmParameters> ParametersProvider { get; }

	/// <summary>
	/// Gets the phases provider.
	/// </summary>
	/// <value>
	/// The phases provider.
	/// </value>
	[NotNull]
	public IPPAPhasesProvider PhasesProvider { get; }

	/// <summary>
	/// Gets the requester.
	/// </summary>
	/// <value>
	/// The requester.
	/// </value>
	public string Requester { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeAlgorithm" /> class.
	/// </summary>
	/// <param name="parametersProvider">The parameters provider.</param>
	/// <param name="phasesProvider">The phases provider.</param>
	/// <param name="requester">The requester.</param>
	internal CompositeAlgorithm(IParametersProvider<CompositeAlgorithmParameters> parametersProvider, IPPAPhasesProvider phasesProvider, string requester)
	{
		// The requester is not checked and may be null; it is only used as a prefix in log and
		// trace lines.
		Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
		Verify.Argument.IsNotNull(phasesProvider, nameof(phasesProvider));

		ParametersProvider = parametersProvider;
		PhasesProvider = phasesProvider;
		Requester = requester;

		_sharedResources = new SharedResources(
			phasesProvider.PlateLocalizationPhase,
			phasesProvider.PlateRecognitionPhase,
			phasesProvider.YoloPlateDetectionPhase,
			phasesProvider.PlateCornersDetectionPhase,
			phasesProvider.LprNetPhase,
			phasesProvider.MotionDetectionPhase,
			phasesProvider.OpenVinoVehicleDetectionPhase,
			parametersProvider,
			phasesProvider.ConvenientAlgorithm
		);

		_strategyPicker = new StrategyPicker(_sharedResources);
		_vehicleDetectionStrategyPicker = new VehicleDetectionStrategyPicker(_sharedResources);
	}

	/// <summary>
	/// Repeated calls do nothing after the first; the phases provider is disposed only if it
	/// implements IDisposable.
	/// </summary>
	public void Dispose()
	{
		if (!IsDisposed)
		{
			(PhasesProvider as IDisposable)?.Dispose();

			IsDisposed = true;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is disposed.
	/// </summary>
	/// <value>
	///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
	/// </value>
	public bool IsDisposed { get; private set; }

	/// <summary>
	/// Detects the vehicle.
	/// </summary>
	/// <param name="matrix">The matrix.</param>
	/// <returns>
	/// The detection result.
	/// </returns>
	public DetectResult Detect(Matrix matrix)
	{
		Verify.Argument.IsNotNull(matrix, nameof(matrix));
		// Detect throws once the instance is disposed, while Recognize does not check this and
		// relies on the per-phase checks in CalculateVariants.
		Verify.State.IsNotDisposed(this, IsDisposed);

		// Parameters are read on every call, so a changed VehicleDetectionStrategy takes effect on
		// the next frame.
		var parameters = ParametersProvider.Parameters;
		return new DetectResult(_vehicleDetectionStrategyPicker.PickStrategy(parameters.VehicleDetectionStrategy).DetectVehicle(matrix), default(DetectionResult));
	}


	/// <summary>
	/// The pack carries the same matrix twice with an empty rectangle and default scale, and the
	/// no-converter branch uses the resulting variant coordinates as they come.
	/// </summary>
	private static MatrixPack WrapSingleMatrix(Matrix matrix)
	{
		return new MatrixPack(matrix, matrix, Rectangle.Empty, Preprocessing.Scale.Default);
	}

	/// <summary>
	/// Recognizes the specified matrix.
	/// </summary>
	/// <param name="matrix">The matrix.</param>
	/// <param name="intermediateData">The intermediate phase data.</param>
	/// <param name="cancellationToken">The cancellation token.</param>
	/// <returns>
	/// Результат распознавания.
	/// </returns>
	public IReadOnlyList<PlateVariant> Recognize(Matrix matrix, [CanBeNull] IIntermediateAlgorithmData? intermediateData = default, CancellationToken cancellationToken = default)
	{
		Verify.Argument.IsNotNull(matrix, nameof(matrix));

		var parameters = ParametersProvider.Parameters;

		// The context carries the strategy choice and the cancellation token into
		// CalculateVariants, and later receives per-converter plate size limits.
		var context = new ProcessingContext(Requester, parameters.ProcessingStrategy, cancellationToken)
		{
			IntermediateData = intermediateData
		};

		var convenientAlgorithm = PhasesProvider.ConvenientAlgorithm;

		List<PlateVariant>? variants = null;

		try
		{
			if (convenientAlgorithm is null)
			{
				if (_isFirstFrameWithMotion)
				{
					Log.Debug($"{Requester}: strategy: {parameters.ProcessingStrategy}.");
					Log.Warn($"{Requester}: ConvenientAlgorithm is disabled.");
					_isFirstFrameWithMotion = false;
				}

				// Variants with more unrecognized symbols than allowed are dropped; for example
				// with AllowedUnrecognizedSymbolCount 1, a variant with 2 unknown symbols is
				// discarded and one with 1 is kept.
				var currentVariants = CalculateVariants(context, WrapSingleMatrix(matrix), null)
					.Where(v => v.UnrecognizedSymbolCount <= parameters.AllowedUnrecognizedSymbolCount)
					.Select(v => new PlateVariant(v, matrix.Width, matrix.Height))
					.ToArray();

				if (currentVariants.Length > 0)
				{
					Tracing.Tracer?.Write($"{context.Requester}: variants: {currentVariants.Length}.");
					LogVariants(context, currentVariants);
					// The list is created only when something was found, so a call with no
					// variants returns the shared empty array instead of a new list.
					variants ??= new List<PlateVariant>(currentVariants.Length);
					variants.AddRange(currentVariants);
				}
			}
			else
			{
				var clsParameters = convenientAlgorithm.ParametersProvider.Parameters;
				if (_isFirstFrameWithMotion)
				{
					Log.Debug($"{Requester}: strategy: {parameters.ProcessingStrategy}.");

					// Both limits are logged in the units of RealPlateSize1's mode; the second
					// size's own mode is not consulted.
					var minSize = clsParameters.RealPlateSize1.Position.Size;
					var maxSize = clsParameters.RealPlateSize2.Position.Size;
					switch (clsParameters.RealPlateSize1.Mode)
					{
						case PlateSizeMode.Relative:
							// In relative mode sizes are fractions of the frame, so a min width of
							// 0.100 on a 1920 pixel frame is logged as 192 pixels, truncated by
							// the int cast.
							Log.Debug($"{Requester}: plate size: min: {minSize.Width:0.000} x {minSize.Height:0.000} ({(int)(minSize.Width * matrix.Width)} x {(int)(minSize.Height * matrix.Height)}), max: {maxSize.Width:0.000} x {maxSize.Height:0.000} ({(int)(maxSize.Width * matrix.Width)} x {(int)(maxSize.Height * matrix.Height)}).");
							break;
						case PlateSizeMode.Pixel:
							Log.Debug($"{Requester}: plate size: min: {minSize.Width} x {minSize.Height}, max: {maxSize.Width} x {maxSize.Height}.");
							break;
						default:
							// ArgumentOutOfRangeException is an ArgumentException, so the catch
							// filter below does not swallow it and it leaves Recognize.
							throw new ArgumentOutOfRangeException("Mode", "Invalid state");
					}
					Log.Debug($"{Requester}: source image: {matrix.Width} x {matrix.Height}.");
				}

				// Converters are tried in the order returned; each yields its own matrix pack,
				// plate size range and mask.
				var converters = convenientAlgorithm.GetConverters(matrix.Size);

				for (var i = 0; i < converters.Length; i++)
				{
					var converter = converters[i];

					// Cancellation is checked before each converter and returns an empty array,
					// discarding variants from earlier converters and skipping the final
					// intermediate-data record.
					if (cancellationToken.IsCancellationRequested)
					{
						return Preallocated<PlateVariant>.EmptyArray;
					}

					// When this switch is off, the context keeps its existing plate size limits,
					// which the following debug line then reports.
					if (parameters.UsePlateSizeSpecifiedLimitsInRecognitionStage)
					{
						context.MinPlateSize = converter.MinPlateSize;
						context.MaxPlateSize = converter.MaxPlateSize;
					}

					var mpack = converter.GetMatrixPack(matrix);

					if (_isFirstFrameWithMotion)
					{
						Log.Debug($"{Requester}: target image: {mpack}, plate size: {context.MinPlateSize.Width}..{context.MaxPlateSize.Width} x {context.MinPlateSize.Height}..{context.MaxPlateSize.Height}.");
					}

					// Each converter is recorded under a key built from its output matrix size, so
					// the intermediate data shows which scales were tried.
					if (intermediateData is not null)
					{
						intermediateData.Add($"Converter{mpack.Matrix.Width}x{mpack.Matrix.Height}", converter);
					}

					var currentVariants = CalculateVariants(context, mpack, converter.Mask)
						.Where(v => v.UnrecognizedSymbolCount <= parameters.AllowedUnrecognizedSymbolCount)
						.Select(v => new PlateVariant(ConvertToOriginalImage(converter, v), mpack.Matrix.Width, mpack.Matrix.Height)) // MatrixPack variant.
						.ToArray();

					if (currentVariants.Length > 0)
					{
						Tracing.Tracer?.Write($"{context.Requester}: variants: {currentVariants.Length}.");
						LogVariants(context, currentVariants);
						variants ??= new List<PlateVariant>();
						variants.AddRange(currentVariants);

						// By default the first converter that yields any variant ends the search;
						// IsProcessAllMatrixes makes every converter run and their variants
						// accumulate.
						if (!clsParameters.IsProcessAllMatrixes)
						{
							break;
						}
					}
				}

				_isFirstFrameWithMotion = false;
			}
		}
		catch (Exception exception) when (!Dalledor.ExceptionExtensions.IsCritical(exception) && exception is not ArgumentNullException and not ArgumentException)
		{
			Log.Error($"{context.Requester}: {nameof(CompositeAlgorithm)}.{nameof(Recognize)}() failed.", exception);
		}

		// The final list, or an empty array, is added as a copy so the intermediate data does not
		// share the returned list.
		intermediateData?.Add(variants?.ToArray() ?? Preallocated<PlateVariant>.EmptyArray);

		return variants ?? (IReadOnlyList<PlateVariant>)Preallocated<PlateVariant>.EmptyArray;
	}

	/// <summary>
	/// Frame data is passed to the decision phase as one step of an ongoing sequence; with no
	/// decision phase an empty enumerator is returned after logging an error.
	/// </summary>
	public IDecisionsEnumerator MakeDecisions(FrameData frameData, IReadOnlyReference<object>? userData = default)
	{
		Verify.Argument.IsNotNull(frameData, nameof(frameData));

		var decisionPhase = PhasesProvider.DecisionPhase;
		if (decisionPhase is null)
		{
			Log.Error("Decision phase not found.");
			return DecisionsEnumerator.Empty;
		}

		return decisionPhase.ProcessFrame(frameData, userData);
	}

	/// <summary>
	/// With no frame, the decision phase is asked to flush and return whatever decisions it still
	/// holds.
	/// </summary>
	public IDecisionsEnumerator MakeDecisions()
	{
		var decisionPhase = PhasesProvider.DecisionPhase;
		if (decisionPhase is null)
		{
			Log.Error("Decision phase not found.");
			return DecisionsEnumerator.Empty;
		}

		return decisionPhase.Flush();
	}

	/// <param name="frameData">Входные данные, которые будут использоваться только в одном кадре.</param>
	/// <param name="userData">Пользовательские данные.</param>
	public IDecisionsEnumerator MakeSingleFrameDecisions(FrameData frameData, IReadOnlyReference<object>? userData = default)
	{
		Verify.Argument.IsNotNull(frameData, nameof(frameData));

		var decisionPhase = PhasesProvider.DecisionPhase;
		if (decisionPhase is null)
		{
			Log.Error("Decision phase not found.");
			return DecisionsEnumerator.Empty;
		}

		return decisionPhase.ProcessSingleFrame(frameData, userData);
	}

	/// <summary>
	/// Классифицирует тип ТС (легковые, грузовые, мототехника) на кадре.
	/// </summary>
	/// <param name="frameReference">Данные исходного кадра.</param>
	/// <param name="options">Опции классификатора.</param>
	/// <returns>Результат работы классификатора.</returns>
	public VehicleTypeClassificationResult ClassifyVehicleType(IReadOnlyReference<ImageData> frameReference, OpenVinoClassifierOptions? options = null)
	{
		Verify.Argument.IsNotNull(frameReference, nameof(frameReference));
		// A reference with no value is rejected as an argument error before any parameter is read.
		Verify.Argument.IsTrue(frameReference.HasValue, nameof(frameReference));

		var parameters = ParametersProvider.Parameters;

		var result = VehicleTypeClassificationResult.Undefined;

		// Undefined is returned both when classification is disabled and when the classifier phase
		// is absent, so callers cannot tell these cases apart.
		if (parameters.IsVehicleTypeClassificationEnabled)
		{
			var vtcAlgorithm = PhasesProvider.VehicleTypeClassifierPhase;
			if (vtcAlgorithm is not null)
			{
				result = vtcAlgorithm.ClassifyVehicleType(frameReference, options);
			}
		}

		return result;
	}


	/// <summary>
	/// Классифицирует ТС на кадре по спец. транспорту (пожарная, скорая, полиция, военные, такси, общ. транспорт).
	/// </summary>
	/// <param name="frameReference">Данные исходного кадра.</param>
	/// <returns>Результат работы классификатора.</returns>
	public SpecialTransportResult ClassifySpecialTransport(IReadOnlyReference<ImageData> frameReference)
	{
		Verify.Argument.IsNotNull(frameReference, nameof(frameReference));
		Verify.Argument.IsTrue(frameReference.HasValue, nameof(frameReference));

		var parameters = ParametersProvider.Parameters;

		var result = default(SpecialTransportResult);
		// As with vehicle type, a disabled flag or a missing phase both yield the default result.
		if (parameters.IsSpecialTransportClassificationEnabled)
		{
			var stClsAlgorithm = PhasesProvider.SpecialTransportClassifyPhase;
			if (stClsAlgorithm is not null)
			{
				result = stClsAlgorithm.Process(frameReference);
			}
		}

		return result;
	}

	/// <summary>
	/// Детектирует ТС на кадре с помощью алгоритма на фреймворке OpenVino.
	/// </summary>
	/// <param name="frameReference">Данные исходного кадра.</param>
	/// <returns>Результат OpenVino транспорта.</returns>
	public IReadOnlyList<OpenVinoVehicleDetectionResult>? OpenVinoDetectVehicle(IReadOnlyReference<ImageData> frameReference)
	{
		Verify.Argument.IsNotNull(frameReference, nameof(frameReference));
		Verify.Argument.IsTrue(frameReference.HasValue, nameof(frameReference));

		IReadOnlyList<OpenVinoVehicleDetectionResult>? result = null;

		var openVinoVehicleDetectionPhase = PhasesProvider.OpenVinoVehicleDetectionPhase;
		if (openVinoVehicleDetectionPhase is not null)
		{
			result = openVinoVehicleDetectionPhase.Process(frameReference);
		}

		return result;
	}

	/// <summary>
	/// A disposed recognition, plate detection or corners phase yields no variants instead of an
	/// exception, and so does a strategy whose phases could not run (null).
	/// </summary>
	private SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack mpack, [CanBeNull] BinaryMatrix? mask)
	{
		// The three phases are checked in order and the first disposed one ends the call with an
		// empty array after logging which one it was.
		if (PhasesProvider.PlateRecognitionPhase.IsDisposed)
		{
			Log.Error($"{Requester}: recognition phase not found.");
			return Preallocated<SRVariant>.EmptyArray;
		}

		if (PhasesProvider.YoloPlateDetectionPhase.IsDisposed)
		{
			Log.Error($"{Requester}: YOLO plate detection phase not found.");
			return Preallocated<SRVariant>.EmptyArray;
		}

		if (PhasesProvider.PlateCornersDetectionPhase.IsDisposed)
		{
			Log.Error($"{Requester}: plate corners detection phase not found.");
			return Preallocated<SRVariant>.EmptyArray;
		}

		// The strategy is picked anew for each pack from the context, and a null result from it
		// becomes an empty array.
		return _strategyPicker
			.PickStrategy(context)
			.CalculateVariants(context, mpack, mask) ?? Preallocated<SRVariant>.EmptyArray;
	}

	/// <summary>
	/// Writes one debug line per variant with its number, stencil, symbol zone size, frame size,
	/// estimate and zone id.
	/// </summary>
	private static void LogVariants(ProcessingContext context, IReadOnlyCollection<PlateVariant> variants)
	{
		foreach (var variant in variants)
		{
			var zone = variant.Variant.SymbolsRect;
			Log.Debug($"{context.Requester}: {variant.Variant.ToNumber()} ({variant.Variant.Stencil}), {zone.Width} x {zone.Height} ({variant.FrameWidth} x {variant.FrameHeight}), estimate: {variant.Variant.Estimate}, zoneId: {variant.ZoneId}.");
		}
	}

	/// <summary>
	/// The localization zone, each symbol's bounds and every point are mapped through the
	/// converter; stencil, zone number, estimate and recognition source are kept unchanged.
	/// </summary>
	private static SRVariant ConvertToOriginalImage(ConvenientMatrixConverter converter, SRVariant variant)
	{
		var origZone = converter.GetOriginal(variant.LocalizationZone);
		var symbols = Array.ConvertAll(variant.Symbols, s => s.Relocate(converter.GetOriginal(s.Bounds)));

		var points = variant.Points
			.Select(x => converter.GetOriginal(x))
			.ToList();

		return new SRVariant(variant.Stencil, variant.LocalizationZoneNum, origZone, symbols, variant.Estimate, variant.RecognitionSource, points);
	}

	private static PlateVariant[] ConvertToOriginalImage(ConvenientMatrixConverter converter, PlateVariant[] variants)
	{
		return Array.ConvertAll(variants, variant => new PlateVariant(ConvertToOriginalImage(converter, variant.Variant), variant.FrameWidth, variant.FrameHeight));
	}
}
