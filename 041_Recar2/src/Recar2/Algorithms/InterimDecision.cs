/*
 * Mutable copy of a ComposedNumber that decision modifiers can edit; GetComposedNumber turns the
 * edited values back into a new ComposedNumber. Speed exists only here and is dropped in that
 * conversion.
 */
namespace Recar2.Algorithms
{
	public sealed class InterimDecision
	{
		internal InterimDecision(ComposedNumber composedNumber)
		{
			// With a null argument every property keeps its default, so Plate, Frame and Frames
			// stay null until set.
			if (composedNumber != null)
			{
				NumbersByStencil = composedNumber.NumbersByStencil;
				Frames = composedNumber.Frames;
				Stencil = composedNumber.Stencil;
				UnrecognizedSymbolsCount = composedNumber.UnrecognizedSymbolsCount;
				Confidence = composedNumber.Confidence;
				СoeffConfidence = composedNumber.СoeffConfidence;
				Plate = composedNumber.Plate;
				Frame = composedNumber.Frame;
				ZoneNum = composedNumber.ZoneNum;
				Direction = composedNumber.Direction;
				Speed = null;
			}
		}

		internal ComposedNumber GetComposedNumber()
		{
			// The ComposedNumber constructor checks Plate, Frame and Frames for null, so they must
			// be set first; a null Stencil comes back as PlateStencil.Undefined.
			return new ComposedNumber(Direction, Confidence, СoeffConfidence, Plate, UnrecognizedSymbolsCount, NumbersByStencil, Stencil, Frame, Frames, ZoneNum);
		}

		public FrameData[] Frames { get; set; }
		public float? Speed { get; set; }
		public PlateStencil Stencil { get; set; }
		public int UnrecognizedSymbolsCount { get; set; }
		public double Confidence { get; set; }
		public double СoeffConfidence { get; set; }
		public string Plate { get; set; }
		public FrameInfo Frame { get; set; }
		public int ZoneNum { get; set; }
		public MovementDirection Direction { get; set; }
		internal NumbersByStencil NumbersByStencil { get; set; }

		public override string ToString()
		{
			return $"'{Plate}' ({NumbersByStencil}), zone: {ZoneNum}, confidence: {Confidence:0.00}, {GetExtensionDataString}";
		}

		private string GetExtensionDataString => $"speed: {Speed}";
	}
}
