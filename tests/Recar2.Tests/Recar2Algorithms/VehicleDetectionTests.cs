using System.Collections.Generic;
using System.Linq;
using Dalledor.Imaging;
using Recar2.Algorithms;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class VehicleDetectionTests
	{
		private static OpenVinoVehicleDetectionResult Box(int x, float confidence) =>
			new OpenVinoVehicleDetectionResult { Confidence = confidence, XMin = x, YMin = 0, XMax = x + 10, YMax = 10 };

		[Fact]
		public void NonMaxSuppressionKeepsOnlyTheMostConfidentOfOverlappingBoxesAndDropsEveryWeakBox()
		{
			// Three boxes shifted by a pixel each overlap one another well above the IoU threshold.
			var overlapping = new[] { Box(0, 0.6f), Box(1, 0.7f), Box(2, 0.8f) }.NonMaxSuppression();
			Assert.Equal(new[] { 0.8f }, overlapping.Select(b => b.Confidence));

			// Two separate boxes under the confidence threshold, next to a confident one.
			var separate = new[] { Box(0, 0.2f), Box(100, 0.3f), Box(200, 0.9f) }.NonMaxSuppression();
			Assert.Equal(new[] { 0.9f }, separate.Select(b => b.Confidence));
		}

		[Fact]
		public void NonMaxSuppressionDropsAZeroConfidenceBox()
		{
			var result = new[] { Box(0, 0f), Box(100, 0.9f) }.NonMaxSuppression();

			Assert.Equal(new[] { 0.9f }, result.Select(b => b.Confidence));
		}

		[Fact]
		public void EachDetectorTracksItsOwnVehicle()
		{
			// Two channels' detectors over the same parameters: a hit on two frames in a row
			// confirms arrival. Only the first channel sees a vehicle; the frames arrive in turn.
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed).OpenVinoVehicleDetectionAlgorithmConfiguration;
			configuration.Parameters = new VehicleDetectionAlgorithmParameters(1, 2, 2, 5, 5, 0.5);
			var withVehicle = new VehicleDetectionAlgorithms(configuration);
			var empty = new VehicleDetectionAlgorithms(configuration);
			var frame = new Matrix(4, 4);
			IReadOnlyList<OpenVinoVehicleDetectionResult> hit = new[] { Box(0, 0.9f) };
			IReadOnlyList<OpenVinoVehicleDetectionResult> none = new OpenVinoVehicleDetectionResult[0];

			DetectionResult first = default, second = default;
			for (int i = 0; i < 2; i++)
			{
				first = withVehicle.DetectVehicle(frame, _ => hit);
				second = empty.DetectVehicle(frame, _ => none);
			}

			Assert.True(first.IsPresent);
			Assert.False(second.IsPresent);
		}

		[Fact]
		public void ArrivalConfirmedAtTheEndOfAWindowIsAStart()
		{
			// A window of two frames, both needing a hit: the second hit confirms arrival.
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed).OpenVinoVehicleDetectionAlgorithmConfiguration;
			configuration.Parameters = new VehicleDetectionAlgorithmParameters(1, 2, 2, 5, 5, 0.5);
			var detector = new VehicleDetectionAlgorithms(configuration);
			var frame = new Matrix(4, 4);
			IReadOnlyList<OpenVinoVehicleDetectionResult> hit = new[] { Box(0, 0.9f) };

			Assert.False(detector.DetectVehicle(frame, _ => hit).IsStart);
			var arrival = detector.DetectVehicle(frame, _ => hit);

			Assert.True(arrival.IsPresent);
			Assert.True(arrival.IsStart);
		}
	}
}
