/*
 * Runs an OpenVINO network over a whole image to find vehicles, and decodes its output into boxes
 * in source-image pixels. OpenVinoVehicleDetector loads the model up front. Each Process call
 * creates an infer request, fills the input blob from the image, runs inference and hands the
 * output blob to OpenVinoVehicleDetectorDecoder. DetectVehicle hands Process to its own
 * VehicleDetectionAlgorithms, which decides on which frames inference runs and turns the boxes
 * into arrival and departure results.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.OpenVINO;
using Dalledor.OpenVINO;
using Dalledor.Primitives;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Recar2.Algorithms
{
	internal class OpenVinoVehicleDetector : OpenVinoClassifier<IReadOnlyList<OpenVinoVehicleDetectionResult>>, IOpenVinoVehicleDetectionPhase
	{
		public OpenVinoVehicleDetector(IOpenVinoModelsProvider modelProvider, IParametersProvider<VehicleDetectionAlgorithmParameters> parametersProvider, string requester = null)
			: base("VehicleDetector", modelProvider, PixelMode.RGB, NormalizationMethod.UnitRange, requester)
		{
			Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

			ParametersProvider = parametersProvider;

			VehicleDetectionAlgorithms = new VehicleDetectionAlgorithms(ParametersProvider);

			// Initialization is tried here first; if it fails, Process tries again on each call.
			if (Model is not null && !IsInitialized)
			{
				Model.TryInitialize();
			}
		}

		private IParametersProvider<VehicleDetectionAlgorithmParameters> ParametersProvider { get; }

		private VehicleDetectionAlgorithms VehicleDetectionAlgorithms { get; }

		public override IReadOnlyList<OpenVinoVehicleDetectionResult> Process(IReadOnlyReference<ImageData> image, OpenVinoProcessMetaData metaData = null)
		{
			Verify.Argument.IsNotNull(image, nameof(image));
			Verify.Argument.IsTrue(image.HasValue, nameof(image.HasValue));

			// A missing or disposed model returns null without logging; a model that cannot
			// initialize also returns null, but logs a warning first.
			if (Model is not null && !Model.IsDisposed)
			{
				if (IsInitialized || Model.TryInitialize())
				{
					ExecutableNetwork executableNetwork = Model.ExecutableNetwork;
					Network network = Model.CnnNetwork;
					ImageData imageToProcess = image.Value;

					using InferRequest inferRequest = executableNetwork.CreateInferRequest();
					using Blob inputBlob = inferRequest.GetBlob(network.Inputs[0].Name);
					using Blob outputBlob = inferRequest.GetBlob(network.Outputs[0].Name);

					// The ROI starts as the full image and is then intersected with a rectangle
					// built from Width - 1 and Height - 1.
					Rectangle roi = ImageConverter.FullImageROI(imageToProcess);
					roi = Rectangle.Intersect(roi, new Rectangle(0, 0, imageToProcess.Width - 1, imageToProcess.Height - 1));

					// Writes the image region into the first input blob in the RGB, unit-range
					// form given to the base constructor.
					ImageConverter.Convert(imageToProcess, ref roi, inputBlob, 0);

					inferRequest.Infer();

					// Boxes are scaled by the original image size, so coordinates index the source
					// image rather than the network input.
					var decoder = new OpenVinoVehicleDetectorDecoder(outputBlob, image.Value.Size);

					return decoder.Decode();
				}
				else
				{
					Log.Warn($"{Requester}: OpenVinoVehicleDetector model was not loaded.");
					return null;
				}
			}
			else
				return null;
		}

		public DetectionResult DetectVehicle(Matrix matrix)
		{
			return VehicleDetectionAlgorithms.DetectVehicle(matrix, reference => Process(reference));
		}
	}
	/// <summary>
	/// Разбор ответа от сети детектирования техники
	/// </summary>
	public class OpenVinoVehicleDetectorDecoder
	{
		private readonly float[] _values;

		[NotNull]
		private Blob Output { get; }
		private Size Size { get; }
		public OpenVinoVehicleDetectorDecoder(Blob output, Size size)
		{
			this.Output = output;
			this.Size = size;
			var dimension = output.GetDimensions();

			// The buffer holds every float of the four-dimensional output tensor.
			_values = new float[dimension.Dimension0 * dimension.Dimension1 * dimension.Dimension2 * dimension.Dimension3];
		}

		/// <summary>
		/// Создать локальный буфер и скопировать данные из неуправляемой памяти для последующей обработки
		/// </summary>
		private void CreateManaged() => Marshal.Copy(Output.GetBuffer(), _values, 0, _values.Length);

		/// <summary>
		/// Разбор ответа сети
		/// </summary>
		/// <returns>Найденная техника</returns>
		public IReadOnlyList<OpenVinoVehicleDetectionResult> Decode()
		{
			CreateManaged();

			var result = new List<OpenVinoVehicleDetectionResult>();

			var i = 0;

			// Each detection is seven floats: image id, class id, confidence and four coordinates
			// normalized to 0..1. A leading -1 ends the list. For example, XMin 0.25 on a
			// 640-pixel-wide image becomes 160.
			while (_values[i] != -1)
			{
                result.Add(new OpenVinoVehicleDetectionResult
                {
                    ImageId = (int)_values[i++],
                    ClassId = (int)_values[i++],
                    Confidence = _values[i++],
                    XMin = (int)(_values[i++] * Size.Width),
                    YMin = (int)(_values[i++] * Size.Height),
                    XMax = (int)(_values[i++] * Size.Width),
                    YMax = (int)(_values[i++] * Size.Height)
                });
			}
			return result;
		}
	}
}
