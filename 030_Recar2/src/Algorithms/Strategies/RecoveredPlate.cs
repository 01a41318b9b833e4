/*
 * Read-only holder for one recovery outcome: the chosen stencil and symbol layout, the recognized
 * symbols in layout order, and their combined confidence.
 */
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;

namespace Recar2.Algorithms.Strategies
{
	internal sealed class RecoveredPlate
	{
		public RecoveredPlate(PlateStencilData stencil, StencilSymbolLayout layout, Symbol[] symbols, double confidence)
		{
			Stencil = stencil;
			Layout = layout;
			Symbols = symbols;
			Confidence = confidence;
		}

		public PlateStencilData Stencil { get; }

		public StencilSymbolLayout Layout { get; }

		public Symbol[] Symbols { get; }

		public double Confidence { get; }

		public string ToNumber() => Symbols.ToNumber();

		/// <summary>
		/// Left-aligns the number in ten characters and prints confidence with four decimals, e.g.
		/// 0.7230.
		/// </summary>
		public override string ToString() => $"{ToNumber(),-10} ({Stencil}), [{Confidence:0.0000}]";
	}
}
