/*
 * Recovers symbols for one stencil layout in the standard strategy. Each statement row maps
 * pre-recognized symbols to stencil positions; the matched pairs fit stencil boxes onto the image,
 * every layout position is recognized, optionally re-recognized on overlapping pre-recognized
 * boxes and merged, then reconciled with the pre-recognized chars and optionally refined with
 * extended boxes. The row with most recognized positions, then highest confidence product, wins
 * and gets replacement tables applied.
 */
using Dalledor;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms.Strategies
{
	internal sealed class StandardRecoveryPlate : RecoveryPlateBase
	{
		/// <summary>
		/// Scales a recognized symbol's confidence when the pre-recognized char at that spot does
		/// not fit the position, e.g. 0.9 becomes 0.765.
		/// </summary>
		private const double CoefReduceProbability = 0.85;

		public StandardRecoveryPlate(BWLabelAlg bwLabelAlg)
			: base(bwLabelAlg)
		{
		}

		[CanBeNull]
		protected override Symbol[] ProcessForSymbolsLayout(RecogZoneContext context, ISymbolRecognizer symbolRecognizer, StencilSymbolLayout layout, IReadOnlyList<int[]> statement, out int symbolCount, out double maxConfidence)
		{
			symbolCount = 0;
			maxConfidence = 0;
			var parameters = context.Parameters;
			var preRecogSymbols = context.PreRecogSymbols;
			var preRecogCoords = context.PreRecogSymbolCoords;
			Symbol[] recognVariant1 = null;
			// Row entry j refers to pre-recognized symbol j; 0 means unmatched and k means stencil
			// symbol k-1. E.g. [0, 1, 3] gives found indexes [1, 2] and stencil indexes [0, 2].
			foreach (var vari in statement)
			{
				var foundIndexes = new List<int>(vari.Length);

				var stencSymbsIndexes = new List<int>(vari.Length);

				for (var j = 0; j < vari.Length; j++)
					if (vari[j] != 0)
					{
						foundIndexes.Add(j);
						stencSymbsIndexes.Add(vari[j] - 1);
					}

				var symbolCoords = RestoreSymbolBoundsByStencil(layout, preRecogCoords, foundIndexes.ToArray(), stencSymbsIndexes.ToArray(), false);
				// A negative width or height means the fit produced an inverted box, so the row is
				// skipped.
				if (!symbolCoords.Any(r => r.Width < 0 || r.Height < 0))
				{
					// The stencil indexes double as pre-recognition positions, so matched
					// positions are marked as pre-recognized.
					var recognVariant = RecognizeSymbols(symbolRecognizer, context, layout, symbolCoords, stencSymbsIndexes, parameters.SymbolRecogMinProbability);

					// Если заявлен алгоритм нейтрального распознавания символов методом замены символов мест и заявлена зона перекрытия распознанных по
					// стенсил символам для перепозиционирования - смешиваем два варианта распознанных символов для более точного нахождения верной границы прямоугольника,
					// ограничивающего символ.
					if (parameters.ReplaceStencilSymbPosition)
					{
						var replaceCoordinatesForSymbols = ReplaceCoords(symbolCoords, preRecogCoords, parameters.ThSymbolsIntersection);

						var replaceSymbolsRecogn = RecognizeSymbols(symbolRecognizer, context, layout, replaceCoordinatesForSymbols, stencSymbsIndexes, parameters.SymbolRecogMinProbability);
						recognVariant = MergeSymbols(recognVariant, replaceSymbolsRecogn, layout);
					}

					var prerecogLength = vari.Length;
					for (var i = 0; i < prerecogLength; i++)
					{
						var recognInd = vari[i];
						if (recognInd != 0)
						{
							var preRecogCharStr = preRecogSymbols[i].Char;

							var preRecognSymbol1 = recognVariant[recognInd - 1];
							if (recognInd != 0 && layout.IsCorrectSymbol(preRecogCharStr, recognInd - 1))
							{
								var symbol = Symbol.Undefined;

								if (layout.IsCorrectSymbol(preRecognSymbol1.Char, recognInd - 1))
									symbol = preRecognSymbol1.Clone();

								// The pre-recognized char, re-ordered for this position, wins when
								// the recognized char is invalid there or less confident.
								if (symbol.IsUndefined || preRecogSymbols[i].Confidence > preRecognSymbol1.Confidence)
									recognVariant[recognInd - 1] = preRecogSymbols[i].Clone(layout.GetOrder(recognInd - 1));
							}
							else if (recognInd > 0 && recognInd <= recognVariant.Length && preRecognSymbol1.Confidence != 0)
							{
								var recogConfidence = preRecognSymbol1.Confidence * CoefReduceProbability;
								recognVariant[recognInd - 1].SetConfidence(recogConfidence);
							}
						}
					}

					var recognPositions = GetRecognPositions(recognVariant);
					// Refinement refits using recognized positions both as box and stencil
					// indexes, since symbolCoords is already indexed by layout position, and uses
					// extended bounds. The condition below comes down to the second char being
					// valid and more confident.
					if (parameters.RecognTryRecoveryPlateNeuro && symbolRecognizer.ResultCanBeRefined && recognPositions.Count > 1)
					{
						var symbolCoords2 = RestoreSymbolBoundsByStencil(layout, symbolCoords, recognPositions.ToArray(), recognPositions.ToArray(), true);

						var recognVariant2 = RecognizeSymbols(symbolRecognizer, context, layout, symbolCoords2, stencSymbsIndexes, parameters.SymbolRecogMinProbability);
						for (var i = 0; i < layout.Symbols.Length; i++)
						{
							var curSymbol = layout.IsCorrectSymbol(recognVariant[i].Char, i) ? recognVariant[i] : Symbol.Undefined;
							var curSymbol2 = layout.IsCorrectSymbol(recognVariant2[i].Char, i) ? recognVariant2[i] : Symbol.Undefined;
							if (curSymbol.IsUndefined && !curSymbol2.IsUndefined || ((!curSymbol.IsUndefined) && (!curSymbol2.IsUndefined)))
							{
								if (recognVariant2[i].Confidence > recognVariant[i].Confidence)
									recognVariant[i] = recognVariant2[i].Clone();
							}
						}
						recognPositions = GetRecognPositions(recognVariant);
					}

					if (recognPositions.Count >= parameters.MinAllowRecogSymbolCount)
					{
						var resConfidence = GetTotalConfidence(recognVariant, recognPositions);

						// Same ranking as in Process: more recognized positions first, then
						// strictly higher confidence, so earlier rows win ties.
						if (recognPositions.Count > symbolCount || ((recognPositions.Count == symbolCount) && (resConfidence > maxConfidence)))
						{
							symbolCount = recognPositions.Count;
							maxConfidence = resConfidence;
							recognVariant1 = recognVariant;
						}
					}
				}
			}

			// recognVariant1 is null when no row passed, and ReplaceSymbols then does nothing.
			ReplaceSymbols(layout, recognVariant1);

			return recognVariant1;
		}

		/// <summary>
		/// Indexes of recognized symbols in ascending order, as GetTotalConfidence requires.
		/// </summary>
		private static List<int> GetRecognPositions(Symbol[] symbols)
		{
			var result = new List<int>(symbols.Length);
			for (var i = 0; i < symbols.Length; i++)
				if (symbols[i].IsRecognized)
					result.Add(i);

			return result;
		}
	}
}
