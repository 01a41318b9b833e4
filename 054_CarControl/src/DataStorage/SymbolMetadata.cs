/*
 * One recognized plate symbol: its quadrangle, confidence, text and Order position. Only the
 * coordinates are checked for null, and the other values are stored as given.
 */
using CarControl.Imaging;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
	public sealed class SymbolMetadata
	{
		public SymbolMetadata(IQuadrangleCoordinates symbolCoordinates, double confidence, string @char, int order)
		{
			Argument.IsNotNull(symbolCoordinates, nameof(symbolCoordinates));

			SymbolCoordinates = symbolCoordinates;
			Confidence = confidence;
			Char = @char;
            Order = order;
		}

		public IQuadrangleCoordinates SymbolCoordinates { get; }
		
		public double Confidence { get; }

        public string Char { get; }

        public int Order { get; }
    }
}
