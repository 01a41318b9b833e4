/*
 * Records when a frame was taken, the plate variants read from it, its motion and vehicle
 * detection results and an optional frame size. Variants must not be null; every other value is
 * stored as given.
 */
namespace Recar2.Algorithms
{
	using System;
	using System.Collections.Generic;
	using Dalledor;

	public class FrameData
	{
		public FrameData(DateTime timestamp,
			IReadOnlyList<PlateVariant> variants,
			DetectionResult motionDetection = new DetectionResult(),
			DetectionResult vehicleDetection = new DetectionResult(),
			int? width = null,
			int? height = null)
		{
			Verify.Argument.IsNotNull(variants, nameof(variants));

			Timestamp = timestamp;
			MotionDetection = motionDetection;
			VehicleDetection = vehicleDetection;
			Variants = variants;
			Width = width;
			Height = height;
		}


		/// <summary>
		/// Uses the earliest DateTime, no variants and both detections set explicitly to
		/// NotPresent, instead of the default DetectionResult the constructor falls back to.
		/// </summary>
		[NotNull] public static FrameData Default { get; } = new FrameData(DateTime.MinValue, PlateVariant.NoVariants, DetectionResult.NotPresent, DetectionResult.NotPresent);
		[CanBeNull] public int? Width { get; }
		[CanBeNull] public int? Height { get; }
		public DateTime Timestamp { get; }
		public DetectionResult MotionDetection { get; }
		public DetectionResult VehicleDetection { get; }
		[NotNull] public IReadOnlyList<PlateVariant> Variants { get; }

		public override string ToString()
		{
			// Invariant culture keeps the time format independent of machine settings.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "time: {0:HH:mm:ss.fff}, variants: {1}", Timestamp, Variants.Count);
		}
	}
}
