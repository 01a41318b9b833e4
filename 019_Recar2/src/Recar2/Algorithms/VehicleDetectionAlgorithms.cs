/*
 * Turns per-frame vehicle detections into debounced arrival and departure results with a
 * three-state machine. DetectVehicle runs the supplied detector only on every DetectEveryFrame-th
 * call and reduces its boxes to a hit or a miss. It then counts hits over a rise window to confirm
 * arrival, and misses over a fall window to confirm departure. Parameters are read again on every
 * call.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms
{
	/// <summary>
	/// State lives in instance fields, so every instance (one per detector phase) keeps its own
	/// counters and state machine; frames from several detectors are counted separately.
	/// </summary>
	internal class VehicleDetectionAlgorithms
	{
		private int _eachFrameCount = 0;
		private DetectionResult _previousVehicleDetection = new DetectionResult(false, false, false, 0);
		private int _indexFramesRise = 0;
		private int _indexFramesFall = 0;
		private int _detectedFrameCount = 0;
		private int _undetectedFrameCount = 0;

		enum State { None, Rise, Rised }

		/// <summary>
		/// None waits for a first hit, Rise counts hits in the arrival window, and Rised counts
		/// misses in the departure window.
		/// </summary>
		State state = State.None;

		/// <summary>
		/// Обнаружение техники
		/// </summary>

		public DetectionResult DetectVehicle(Matrix matrix, Func<Reference<ImageData>, IReadOnlyList<OpenVinoVehicleDetectionResult>> openVinoDetectVehicle)
		{
			var parameters = ParametersProvider.Parameters;

			int detectEveryFrame = parameters.DetectEveryFrame;
			int minimumDetect = parameters.MinimumDetectedFrames;
			int maximumDetect = parameters.MaximumDetectedFrames;
			int minimumLost = parameters.MinimumLostFrames;
			int maximumLost = parameters.MaxLostFrames;
			double minThreshold = parameters.MinimumThresholdСonfidence;

			var result = DetectionResult.NotPresent;
			// Frames that are skipped, or that decide nothing, return the last stored result
			// rather than NotPresent.
			result = _previousVehicleDetection;

			_eachFrameCount++;
			// With DetectEveryFrame 3, inference runs on every third call; with 0 or 1 it runs on
			// every call.
			if (_eachFrameCount >= detectEveryFrame)
			{
				IReadOnlyList<OpenVinoVehicleDetectionResult> vehicleDetectionResults = null;
				// The matrix must be an ImageMatrix<byte>. The data lock and the reference are
				// released before the results are examined.
				using (var data = ((ImageMatrix<byte>)matrix).LockData())
					using (var reference = Reference.FromInstance(data))
						vehicleDetectionResults = openVinoDetectVehicle(reference);

				// Only strictly greater confidence counts, and one qualifying box makes the whole
				// frame a hit.
				var hasDetect = vehicleDetectionResults.Any(x => x.Confidence > minThreshold);

				switch (state)
				{
					case State.None:
						{
							if (hasDetect)
							{
								_detectedFrameCount++;
								_indexFramesRise++;
								state = State.Rise;
								// Lets arrival be confirmed on the very first hit when the window
								// size and the required hits are both 1 or less; like the end of
								// a window below, that result has the second flag set.
								if (_indexFramesRise >= maximumDetect && _detectedFrameCount >= minimumDetect)
								{
									result = new DetectionResult(true, true, false,_detectedFrameCount);
									_previousVehicleDetection = result;
									state = State.Rised;
								}
							}
						}
						break;

					case State.Rise:
						{
							_indexFramesRise++;
							if (hasDetect)
								_detectedFrameCount++;

							// Example with window 3 and 2 required hits: hit, miss, hit gives 2
							// hits when the window closes, so arrival is reported with count 2.
							// Hit, miss, miss falls back to None. The counters reset either way.
							if (_indexFramesRise >= maximumDetect)
							{
								if (_detectedFrameCount >= minimumDetect)
								{
									result = new DetectionResult(true, true, false, _detectedFrameCount);
									_previousVehicleDetection = result;
									state = State.Rised;
								}
								else
									state = State.None;

								_indexFramesRise = 0;
								_detectedFrameCount = 0;
							}
						}
						break;

					case State.Rised:
						{
							_indexFramesFall++;

							if (hasDetect)
							{
								_detectedFrameCount++;
								result = new DetectionResult(true, false, false, _detectedFrameCount);
								_previousVehicleDetection = result;
							}
							else
								++_undetectedFrameCount;

							// Example with window 5 and 3 required misses: three misses among five
							// frames end the vehicle with a result whose third flag is set. Fewer
							// misses only restart the window, and presence continues.
							if (_indexFramesFall >= maximumLost)
							{
								if (_undetectedFrameCount >= minimumLost)
								{
									result = new DetectionResult(true, false, true, _detectedFrameCount);
									_previousVehicleDetection = default;
									state = State.None;
									_detectedFrameCount = 0;
								}
								_indexFramesFall = 0;
								_undetectedFrameCount = 0;
							}
						}
						break;
				}
				_eachFrameCount = 0;
			}
			return result;
		}
		private IParametersProvider<VehicleDetectionAlgorithmParameters> ParametersProvider { get; }
		public VehicleDetectionAlgorithms(IParametersProvider<VehicleDetectionAlgorithmParameters> parametersProvider)
		{
			Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
			ParametersProvider = parametersProvider;
		}
	}
}
