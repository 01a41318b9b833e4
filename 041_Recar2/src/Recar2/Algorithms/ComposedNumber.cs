/*
 * Immutable snapshot of one recognized plate: its text, confidences, stencil, unrecognized-symbol
 * count, movement direction and source frames. PlateImprover builds new instances from an existing
 * one, and InterimDecision copies one into mutable form and back.
 */
namespace Recar2.Algorithms
{
	using Dalledor;

	internal sealed class ComposedNumber
	{
		public ComposedNumber(MovementDirection direction,
			double confidence,
			double coeffConfidence,
			string plate,
			int unrecognizedSymbolsCount,
			NumbersByStencil numbersByStencil,
			[CanBeNull] PlateStencil stencil,
			[NotNull] FrameInfo frame,
			[NotNull] FrameData[] frames,
			int zoneNum)
		{
			Verify.Argument.IsNotNull(plate, nameof(plate));
			Verify.Argument.IsNotNull(frame, nameof(frame));
			Verify.Argument.IsNotNull(frames, nameof(frames));

			Direction = direction;
			// A null stencil becomes PlateStencil.Undefined, so Stencil is never null and
			// PlateImprover can read Stencil.Id and NumberSymbolCount without a check.
			Stencil = stencil ?? PlateStencil.Undefined;
			NumbersByStencil = numbersByStencil;
			UnrecognizedSymbolsCount = unrecognizedSymbolsCount;
			Plate = plate;
			Confidence = confidence;
			СoeffConfidence = coeffConfidence;
			Frame = frame;
			Frames = frames;
			ZoneNum = zoneNum;
		}

		public FrameData[] Frames { get; }
		public PlateStencil Stencil { get; }
		public NumbersByStencil NumbersByStencil { get; }
		public int UnrecognizedSymbolsCount { get; }
		public double Confidence { get; }
		public double СoeffConfidence { get; }
		public string Plate { get; }
		public FrameInfo Frame { get; }
		/// <summary>
		/// ZoneNum is the only property that can change after construction; the constructor fixes
		/// every other value.
		/// </summary>
		public int ZoneNum { get; set; }
		public MovementDirection Direction { get; }

		public override string ToString()
		{
			return $"'{Plate}' ({NumbersByStencil}), zone: {ZoneNum}, confidence: {Confidence:0.00}";
		}
	}
}
