/*
 * Builds ConvenientMatrixConverter objects, which map an input matrix and its ROI mask to resized
 * working matrices, and caches them. There are three separate caches: one clip converter with a
 * uniform factor, one vehicle converter that fits the ROI bounds into a longest-side limit, and an
 * array of converters built from the scales of the configured resize strategy. Each getter reads
 * the current parameters from the providers and compares them, along with its own arguments, with
 * the cached values. It rebuilds only when something changed or nothing has been built yet. All
 * three caches are mutable instance fields.
 */
using System.Collections.Generic;
using System.Linq;
using Recar2.Algorithms.ResizeAlgorithm;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	public sealed class ConvenientAlgorithm : IPhase
	{
		private readonly string _requester;
		private readonly IParametersProvider<RecogStencilAlgParameters> _recogParametersProvider;

		[NotNull]
		public IParametersProvider<ConvenientAlgorithmParameters> ParametersProvider { get; }

		public IParametersProvider<CompositeAlgorithmParameters> CompositeParametersProvider { get; }

		/// <summary>
		/// This is evaluated on every access, so it always reflects the latest composite
		/// parameters.
		/// </summary>
		private ImageResizingStrategy GetImageResizingStrategy => CompositeParametersProvider.Parameters.ProcessingStrategy.ImageResizing;

		private readonly ResizeImageStrategy _resizeImageStrategy;


		/// <summary>
		/// Cache inputs for GetClipConverter, compared on every call.
		/// </summary>
		private ConvenientAlgorithmParameters _cachedParametersForMotion;
		/// <summary>
		/// The factor starts at 1, so a first call with factor 1 does not set needUpdate. The null
		/// check on the converter still forces the first build.
		/// </summary>
		private double _cachedFactor = 1;
		private ConvenientMatrixConverter _cachedClipConverter;
		private Size _cachedClipMatrixSize;

		/// <summary>
		/// Cache inputs for GetVehicleConverter.
		/// </summary>
		private ConvenientAlgorithmParameters _cachedParametersForVehicle;
		private Size _cachedVehicleMatrixSize;
		private int _cachedVehicleBiggestSize;
		private ConvenientMatrixConverter _vehicleConverter;

		/// <summary>
		/// Cache inputs for GetConverters, which also tracks the recognizer parameters and the
		/// resizing strategy.
		/// </summary>
		private ConvenientMatrixConverter[] _converters;
		private Size _cachedMatrixSize;
		private ConvenientAlgorithmParameters _cachedConvenientParameters;
		private RecogStencilAlgParameters _cachedRecogParameters;
		private ImageResizingStrategy _cachedImageResizingStrategy;

		public ConvenientAlgorithm(IParametersProvider<ConvenientAlgorithmParameters> parametersProvider, IParametersProvider<RecogStencilAlgParameters> recogParametersProvider, IParametersProvider<CompositeAlgorithmParameters> compositeParametersProvider, string requester)
		{
			Dalledor.Verify.Argument.IsNotNull(parametersProvider, "parametersProvider");
			Dalledor.Verify.Argument.IsNotNull(compositeParametersProvider, "compositeParametersProvider");
			Dalledor.Verify.Argument.IsNotNull(recogParametersProvider, "recogParametersProvider");
			Dalledor.Verify.Argument.IsNeitherNullNorWhitespace(requester, "requester");

			CompositeParametersProvider = compositeParametersProvider;
			ParametersProvider = parametersProvider;
			_recogParametersProvider = recogParametersProvider;
			_requester = requester;

			// Storing the initial strategy as the cached value means the first GetConverters call
			// does not count the strategy as a change.
			var gis = GetImageResizingStrategy;
			_resizeImageStrategy = new ResizeImageStrategy(gis);
			_cachedImageResizingStrategy = gis;
		}

		/// <summary>
		/// Get clip matrix converter by strategy.
		/// </summary>
		/// <param name="originalSize">Original size of matrix.</param>
		/// <param name="factor">Factor to resize original matrix to predicted.</param>
		/// <returns>Returns clip converter.</returns>
		public ConvenientMatrixConverter GetClipConverter(Size originalSize, double factor)
		{
			Dalledor.Verify.Argument.IsInRange(0.0, factor, 1.0, "factor");
			bool needUpdate = false;
			var parameters = ParametersProvider.Parameters;
			if (parameters != _cachedParametersForMotion)
			{
				_cachedParametersForMotion = parameters;
				needUpdate = true;
			}

			if (originalSize != _cachedClipMatrixSize)
			{
				_cachedClipMatrixSize = originalSize;
				needUpdate = true;
			}

			if (factor != _cachedFactor)
			{
				_cachedFactor = factor;
				needUpdate = true;
			}

			if (needUpdate || _cachedClipConverter == null)
			{
				var mask = Utility.GetRoiMask(_cachedClipMatrixSize, _cachedParametersForMotion.Roi);
				var bounds = mask.GetLabelingBounds();
				// The plate size limits are left empty, because only the factor matters for
				// clipping.
				_cachedClipConverter = new ConvenientMatrixConverter(_cachedClipMatrixSize, bounds,
					new ExtScale(new Scale(factor, factor), Size.Empty, Size.Empty), mask);

				Tracing.Tracer?.Write($"Calculated matrix size converter for matrix: {_cachedClipMatrixSize} and factor: {factor:0.00}.");
			}

			return _cachedClipConverter;
		}


		/// <summary>
		/// Get vehicle matrix converter by strategy.
		/// </summary>
		/// <param name="originalSize">Original size of matrix.</param>
		/// <param name="biggestSize">The biggest size of resulted matrix.</param>
		/// <returns>Returns clip converter.</returns>
		public ConvenientMatrixConverter GetVehicleConverter(Size originalSize, int biggestSize)
		{
			bool needUpdate = false;
			var parameters = ParametersProvider.Parameters;
			if (parameters != _cachedParametersForVehicle)
			{
				_cachedParametersForVehicle = parameters;
				needUpdate = true;
			}

			if (originalSize != _cachedVehicleMatrixSize)
			{
				_cachedVehicleMatrixSize = originalSize;
				needUpdate = true;
			}

			if (biggestSize != _cachedVehicleBiggestSize)
			{
				_cachedVehicleBiggestSize = biggestSize;
				needUpdate = true;
			}

			if (needUpdate || _vehicleConverter == null)
			{
				var mask = Utility.GetRoiMask(_cachedVehicleMatrixSize, _cachedParametersForVehicle.Roi);
				var bounds = mask.GetLabelingBounds();
				// Divides by the longer side of the ROI bounds so that this side comes out at
				// biggestSize. For example, with bounds of 300x213 and a biggestSize of 100, max
				// is 3, giving a width of 100 and a height of 71.
				double max = bounds.Height > bounds.Width ? (double)bounds.Height / _cachedVehicleBiggestSize : (double)bounds.Width / _cachedVehicleBiggestSize;
				int width = (int)(bounds.Width / max);
				int height = (int)(bounds.Height / max);
				// Odd results are rounded up to even, so the 71 in the example above becomes 72.
				if (width % 2 > 0)
				{
					width++;
				}

				if (height % 2 > 0)
				{
					height++;
				}

				// GetScale caps the factor at Scale.Default, so a biggestSize above the ROI's
				// longer side does not enlarge the image.
				var scale = Utility.GetScale(new Size(width, height), bounds.Size);
				_vehicleConverter = new ConvenientMatrixConverter(_cachedVehicleMatrixSize, bounds, new ExtScale(scale, Size.Empty, Size.Empty), mask);

				Tracing.Tracer?.Write($"Calculated matrix size converter for vehicle matrix: {_cachedVehicleMatrixSize} and scale: {scale}.");
			}

			return _vehicleConverter;
		}

		/// <summary>
		/// Get transformations for matrix.
		/// </summary>
		/// <param name="size">Original size of matrix.</param>
		/// <returns>Scales collections.</returns>
		public ConvenientMatrixConverter[] GetConverters(Size size)
		{
			Rectangle bounds;
			BinaryMatrix mask;

			bool needUpdate = false;
			var parameters = ParametersProvider.Parameters;
			var gis = GetImageResizingStrategy;

			if (parameters != _cachedConvenientParameters)
			{
				_cachedConvenientParameters = parameters;
				needUpdate = true;
			}

			// Only this converter set depends on the recognizer parameters, which the resize
			// context carries.
			var recogParameters = _recogParametersProvider.Parameters;
			if (recogParameters != _cachedRecogParameters)
			{
				_cachedRecogParameters = recogParameters;
				needUpdate = true;
			}


			if (size != _cachedMatrixSize)
			{
				_cachedMatrixSize = size;
				needUpdate = true;
			}

			if (gis != _cachedImageResizingStrategy)
			{
				_cachedImageResizingStrategy = gis;
				needUpdate = true;
			}

			if (needUpdate || _converters == null)
			{
				mask = Utility.GetRoiMask(_cachedMatrixSize, parameters.Roi);
				bounds = mask.GetLabelingBounds(); 
				// With YOLO localization the matrix count is forced to 1 whatever the configured
				// MatrixesCount is.
				var context = new ResizeContext(
					_cachedMatrixSize,
					parameters.RealPlateSize1,
					parameters.RealPlateSize2,
					CompositeParametersProvider.Parameters.ProcessingStrategy.Localization == LocalizationStrategy.YoloLocalization ? 1 : parameters.MatrixesCount,
					parameters,
					recogParameters
				);

				// The current strategy must be set before ExecuteResize so that the scales come
				// from the algorithm just selected.
				_resizeImageStrategy.SetResizeStrategy(_cachedImageResizingStrategy);

				// Native resolution skips the resize strategy entirely and yields one unscaled
				// converter.
				if (parameters.UseNativeResolution)
				{
					_converters = new[] { new ConvenientMatrixConverter(_cachedMatrixSize, bounds, ExtScale.Default, mask) };
				}
				else
				{
					// One converter is built per scale, and all of them share the same bounds and
					// mask.
					_converters = _resizeImageStrategy.ExecuteResize(context).Select(scale => new ConvenientMatrixConverter(_cachedMatrixSize, bounds, scale, mask)).ToArray();
				}

				Tracing.Tracer?.Write($"{_requester}: Calculated matrix size converters for matrix: {_cachedMatrixSize.Width} x {_cachedMatrixSize.Height}.");
			}

			return _converters;
		}

		/// <summary>
		/// Computes scales from explicit arguments without touching any cache. It uses whichever
		/// strategy was last set, either in the constructor or by the last rebuild in
		/// GetConverters.
		/// </summary>
		public IEnumerable<ExtScale> GetScales(Size matrixSize, PlateSize realSize1, PlateSize realSize2, int matrixCount, ConvenientAlgorithmParameters parameters, RecogStencilAlgParameters recogParameters)
		{
			var context = new ResizeContext(
				matrixSize,
				realSize1,
				realSize2,
				matrixCount,
				parameters,
				recogParameters
			);

			return _resizeImageStrategy.ExecuteResize(context);
		}
	}
}
