/*
 * Tries to improve a chosen plate reading by swapping in better-scored symbols from other
 * readings. Readings with the best number's stencil supply an anchor candidate at each position.
 * Readings with other stencils add candidates that overlap that anchor geometrically. The rebuilt
 * plate is returned only if the stencil accepts it; otherwise the original comes back unchanged.
 */
namespace Recar2.Algorithms
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Dalledor;
	using Dalledor.Primitives;

	internal static class PlateImprover
	{
		/// <summary>
		/// When a same-stencil candidate's confidence exceeds this, the scan of that number's
		/// remaining variants stops.
		/// </summary>
		private const double MaxNeedSymbolProb = 0.999;
		/// <summary>
		/// Minimum overlap area, in squared units of the symbol bounds, that a candidate from
		/// another stencil needs.
		/// </summary>
		private const double MinIntersectArea  = 10;

		public static ComposedNumber Improve(ComposedNumber bestNumber,
			IReadOnlyCollection<NumbersByStencil> numbers,
			double intersectionThreshold,
			double coefValueSymbol,
			bool onlyUnrecognizedSymbols)
		{
			Verify.Argument.IsNotNull(bestNumber, nameof(bestNumber));

			// Positions are indexed by stencil order, so a plate whose length differs from the
			// stencil's symbol count is returned unchanged.
			if (bestNumber.Plate.Length != bestNumber.Stencil.NumberSymbolCount)
			{
				return bestNumber;
			}

			if (onlyUnrecognizedSymbols && (bestNumber.UnrecognizedSymbolsCount == 0))
			{
				return bestNumber;
			}

			var stencilsNumbers = new List<NumbersByStencil>(numbers.Count);
			var bestStencilsNumbers = new List<NumbersByStencil>(numbers.Count);

			foreach (NumbersByStencil number in numbers)
			{
				if (bestNumber.Stencil.Id != number.Stencil.Id)
				{
					stencilsNumbers.Add(number);
				}
				else
				{
					bestStencilsNumbers.Add(number);
				}
			}

			// Without a reading for the same stencil there is no anchor symbol to compare against,
			// so nothing changes.
			if (bestStencilsNumbers.Count == 0)
			{
				return bestNumber;
			}

			PlateStencil stencil = bestNumber.Stencil;
			string plate = string.Empty;
			double[] newConfidence = new double[stencil.NumberSymbolCount];
			for (int order = 0; order < newConfidence.Length; order++)
			{
				Symbol symbol = null;
				if (onlyUnrecognizedSymbols)
				{
					if (bestNumber.Plate[order].IsUnrecognized())
					{
						symbol = SearchBestSymbol(order, bestStencilsNumbers, stencilsNumbers, intersectionThreshold, coefValueSymbol);
					}
				}
				else
				{
					symbol = SearchBestSymbol(order, bestStencilsNumbers, stencilsNumbers, intersectionThreshold, coefValueSymbol);
				}


				if (symbol != null)
				{
					plate += symbol.Char;
					newConfidence[order] = symbol.Confidence;
				}
				else
				{
					// A kept character contributes 0 to the averaged confidence below.
					plate += bestNumber.Plate[order];
					newConfidence[order] = 0;
				}
			}

			// Confidence is recomputed only in full mode, as the sum over plate length: found 0.9
			// and 0.8 plus one kept character gives (0.9 + 0.8 + 0) / 3 ≈ 0.57.
			double confidence = onlyUnrecognizedSymbols ? bestNumber.Confidence : newConfidence.Sum() / bestNumber.Plate.Length;

			if (!stencil.IsCorrectNumber(plate))
			{
				return bestNumber;
			}

			return new ComposedNumber(bestNumber.Direction,
				confidence,
				bestNumber.СoeffConfidence,
				plate,
				bestNumber.UnrecognizedSymbolsCount,
				bestNumber.NumbersByStencil,
				bestNumber.Stencil,
				bestNumber.Frame,
				bestNumber.Frames,
				bestNumber.ZoneNum);
		}

		private static Symbol SearchBestSymbol(int order, List<NumbersByStencil> bestStencilsNumbers, List<NumbersByStencil> stencilsNumbers, double intersectionThreshold, double coefValueSymb)
		{
			Symbol bestSymbol = null;

			foreach (NumbersByStencil stencilsNumber in bestStencilsNumbers)
			{
				foreach (TimeStampVariant bestVariant in stencilsNumber.Variants)
				{
					int bestSymbolIndex = bestVariant.Stencil.GetSymbolIndex(order);
					if (bestSymbolIndex < 0 || bestSymbolIndex >= bestVariant.Variant.Variant.Symbols.Length)
					{
						continue;
					}

					Symbol bestSymb = bestVariant.Variant.Variant.Symbols[bestSymbolIndex];
					int area = bestSymb.Bounds.Height * bestSymb.Bounds.Width;
					bestSymbol = bestSymbol == null ? bestSymb : PickBestSymbol(bestSymbol, bestSymb);

					// This break leaves only the current number's variant loop; the next
					// same-stencil number is still scanned.
					if (bestSymbol.Confidence > MaxNeedSymbolProb)
					{
						break;
					}

					foreach (NumbersByStencil number in stencilsNumbers)
					{
						foreach (TimeStampVariant variant in number.Variants)
						{
							Symbol[] symbols = variant.Variant.Variant.Symbols;
							// The index is clamped to the other stencil's last symbol, and that
							// symbol must sit within one anchor height vertically.
							int symbIndex = Math.Min(bestSymbolIndex, variant.Stencil.SymbolCount - 1);
							if (symbIndex < 0 || symbIndex >= symbols.Length)
							{
								continue;
							}

							int h = bestSymb.Bounds.Height;
							if ((Math.Abs(bestSymb.Bounds.Y - symbols[symbIndex].Bounds.Y) > h))
							{
								continue;
							}

							// The walk goes toward higher indices when the anchor's X is at or
							// beyond the starting symbol's, and toward lower ones otherwise. The
							// first candidate that passes every test ends the walk for this
							// variant.
							int direction = (bestSymb.Bounds.X >= symbols[symbIndex].Bounds.X) ? 1 : -1;
							foreach (Symbol symb in symbols.EnumerateElements(symbIndex, direction))
							{
								if (!stencilsNumber.Stencil.IsCorrectSymbol(symb.Char, bestSymbolIndex))
								{
									continue;
								}

								int intersectArea = CalcIntersectArea(bestSymb.Bounds, symb.Bounds);
								if (intersectArea < MinIntersectArea)
								{
									continue;
								}

								int symbArea = symb.Bounds.Height * symb.Bounds.Width;
								double coefIntersectBest = intersectArea / (double)area;
								double coefIntersectSymb = intersectArea / (double)symbArea;

								// Both ratios must reach the threshold. An anchor of 10×20 = 200
								// and a candidate of 12×20 = 240 overlapping by 180 give 0.9 and
								// 0.75, which passes a threshold of 0.7.
								if (Math.Min(coefIntersectBest, coefIntersectSymb) < intersectionThreshold)
								{
									continue;
								}

								// The weight goes on a copy, so the stored symbol keeps its confidence.
								Symbol weighted = symb.Clone();
								weighted.Confidence *= coefValueSymb;
								bestSymbol = PickBestSymbol(bestSymbol, weighted);
								break;
							}
						}
					}
				}
			}

			return bestSymbol;
		}

		private static Symbol PickBestSymbol(Symbol symb1, Symbol symb2)
		{
			// The comparison is strict, so on a tie the second symbol wins.
			return symb1.Confidence > symb2.Confidence ? symb1 : symb2;
		}

		private static int CalcIntersectArea(Rectangle rect1, Rectangle rect2)
		{
			int maxLeft = Math.Max(rect1.X, rect2.X);
			int maxTop = Math.Max(rect1.Y, rect2.Y);

			int minRight = Math.Min(rect1.Right, rect2.Right);
			int minBottom = Math.Min(rect1.Bottom, rect2.Bottom);

			// Boxes that only touch or do not overlap give 0; spans 0–10 and 5–15 on both axes
			// give 5 × 5 = 25.
			if (minRight <= maxLeft || minBottom <= maxTop)
			{
				return 0;
			}

			return (minRight - maxLeft) * (minBottom - maxTop);
		}
	}
}
