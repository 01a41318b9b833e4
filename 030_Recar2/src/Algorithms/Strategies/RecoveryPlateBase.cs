/*
 * Turns candidate assignments of stencil symbols to found symbols into recovered plates. Process
 * groups the candidates by stencil, asks the subclass's ProcessForSymbolsLayout to recognize
 * symbols for each layout variant, keeps the best variant per stencil and yields it unless too
 * many symbols stayed unrecognized. The static helpers let subclasses fit stencil boxes onto image
 * coordinates, swap in overlapping pre-recognized boxes, recognize every position (in parallel
 * when the recognizer allows), merge two recognition passes, score a result and apply per-position
 * replacement tables. The neural recognizer is used when the context carries neural recognizers,
 * the math-model recognizer otherwise.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.IPL.Algorithms;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;

namespace Recar2.Algorithms.Strategies
{
	internal abstract class RecoveryPlateBase
	{
		/// <summary>
		/// Both recognizers are created per instance; PickSymbolRecognizer chooses between them on
		/// each call.
		/// </summary>
		private readonly ISymbolRecognizer _neuroNetSymbolRecognizer;
		private readonly ISymbolRecognizer _mathModelsSymbolRecognizer;

		protected RecoveryPlateBase(BWLabelAlg bwLabelAlg)
		{
			Argument.IsNotNull(bwLabelAlg, nameof(bwLabelAlg));

			_neuroNetSymbolRecognizer = new NeuroNetSymbolRecognizer();
			_mathModelsSymbolRecognizer = new MathModelSymbolRecognizer(bwLabelAlg);
		}

		/// <summary>
		/// Lazy iterator: nothing runs until enumeration, and each stencil group yields at most one
		/// plate.
		/// </summary>
		public IEnumerable<RecoveredPlate> Process(RecogZoneContext context, IReadOnlyCollection<SymbolStatementVariants> symbolStatements)
		{
			var parameters = context.Parameters;
			var symbolRecognizer = PickSymbolRecognizer(context);

			foreach (var plateStencilVariants in symbolStatements.GroupBy(v => v.Stencil))
			{
				// Starting from count 0 and confidence 0, a variant that reports 0 symbols and 0
				// confidence is never kept. Ranking is by symbol count, then strictly greater
				// confidence, so the earliest variant wins exact ties; e.g. (5, 0.6), (5, 0.7),
				// (4, 0.9) keeps the second.
				var bestVariantCount = 0;
				var bestVariantConfidence = 0.0;
				StencilSymbolLayout bestVariantLayout = null;
				Symbol[] bestVariantSymbols = null;
				var bestVariantLayoutIndex = -1;

				foreach (var variant in plateStencilVariants)
				{
					var symbolLayout = variant.Stencil.SymbolsLayouts[variant.LayoutIndex];

					var recognizedSymbols = ProcessForSymbolsLayout(context, symbolRecognizer, symbolLayout, variant.SymbolStatements, out var symbolCount, out var maxConfidence);
					if (symbolCount > bestVariantCount || (symbolCount == bestVariantCount && maxConfidence > bestVariantConfidence))
					{
						bestVariantCount = symbolCount;
						bestVariantConfidence = maxConfidence;
						bestVariantSymbols = recognizedSymbols;
						bestVariantLayout = symbolLayout;
						bestVariantLayoutIndex = variant.LayoutIndex;
					}
				}

				if (bestVariantSymbols != null)
				{
					Tracing.Tracer?.Write($"{context.Requester}: recovery symbols: {bestVariantSymbols.ToNumber(),-10} ({plateStencilVariants.Key}), {bestVariantConfidence:0.0000}.");

					// With MaxAllowUnrecogSymbolCount 1, a best variant with two unrecognized
					// symbols is only traced as rejected, and that stencil yields nothing.
					var unrecogCount = bestVariantSymbols.Count(symbol => symbol.IsUnrecognized);
					if (unrecogCount <= parameters.MaxAllowUnrecogSymbolCount)
					{
						var result = new RecoveredPlate(plateStencilVariants.Key, bestVariantLayout, bestVariantSymbols, bestVariantConfidence);
						Tracing.Tracer?.Write($"{context.Requester}: accept variant:   {result}, layout: {bestVariantLayoutIndex}. Zone: {context.LocZoneIndex}.");
						yield return result;
					}
					else
					{
						Tracing.Tracer?.Write($"{context.Requester}: reject variant:   {bestVariantSymbols.ToNumber(),-10} ({plateStencilVariants.Key}). Zone: {context.LocZoneIndex}.");
					}
				}
			}
		}

		/// <summary>
		/// Implementations return the symbols for one layout and report the recognized count and
		/// confidence that Process uses to rank variants; a null return means the variant is not
		/// usable.
		/// </summary>
		protected abstract Symbol[] ProcessForSymbolsLayout(RecogZoneContext context, ISymbolRecognizer symbolRecognizer, StencilSymbolLayout layout, IReadOnlyList<int[]> statements, out int symbolCount, out double maxConfidence);

		protected ISymbolRecognizer PickSymbolRecognizer(RecogZoneContext context)
			=> context.NeuroNetRecognizers == null
				? _mathModelsSymbolRecognizer
				: _neuroNetSymbolRecognizer;

		/// <summary>
		/// Both rectangles must have at least threshold of their own area covered by the
		/// intersection. E.g. a 10x10 and a 10x20 box sharing 10x10 give ratios 1.0 and 0.5, so
		/// threshold 0.6 fails.
		/// </summary>
		private static bool CheckIntersectRectangles(Rectangle coord1, Rectangle coord2, double threshold)
		{
			var xL = Math.Max(coord1.X, coord2.X);
			var yT = Math.Max(coord1.Y, coord2.Y);
			var xR = Math.Min(coord1.Right, coord2.Right);
			var yB = Math.Min(coord1.Bottom, coord2.Bottom);

			if (xR > xL && yB > yT)
			{
				// Reached only when the intersection is positive, which means neither rectangle
				// has zero area, so neither divisor is zero.
				var intersection = (double)(xR - xL) * (yB - yT);
				var p1 = intersection / (coord1.Height * coord1.Width);
				var p2 = intersection / (coord2.Height * coord2.Width);
				return Math.Min(p1, p2) >= threshold;
			}

			return false;
		}

		/// <summary>
		/// Keeps length and order of coords1: each box is replaced by the first box in coords2 that
		/// overlaps it enough, or kept as is. The same coords2 box may replace several entries.
		/// </summary>
		protected static Rectangle[] ReplaceCoords(Rectangle[] coords1, Rectangle[] coords2, double threshold)
		{
			var coords = new Rectangle[coords1.Length];

			var j = 0;
			foreach (var t in coords1)
			{
				var intersects = false;

				foreach (var t1 in coords2)
				{
					intersects = CheckIntersectRectangles(t, t1, threshold);
					if (intersects)
					{
						coords[j] = t1;
						j++;
					}

					if (intersects)
						break;
				}

				// j advances exactly once per coords1 box, so the output index always matches the
				// input index.
				if (!intersects)
				{
					coords[j] = t;
					j++;
				}
			}

			return coords;
		}

		/// <summary>
		/// Pair i links box symbolCoords[idxFnd[i]] with stencil symbol stencilSymbolsIndexes[i];
		/// the pairs fit the transform, which then produces a box for every symbol of the layout,
		/// matched or not. useExtendSymbol picks the neural-network bounds for the fit when they
		/// are set.
		/// </summary>
		protected static Rectangle[] RestoreSymbolBoundsByStencil(StencilSymbolLayout layout, Rectangle[] symbolCoords,
			int[] idxFnd, int[] stencilSymbolsIndexes, bool useExtendSymbol)
		{
			var realRectangles = new Rectangle[idxFnd.Length];

			var stencilRectangles = new RectangleD[idxFnd.Length];

			for (var i = 0; i < idxFnd.Length; i++)
			{
				ref var stencilSymbol = ref layout.Symbols[stencilSymbolsIndexes[i]];

				stencilRectangles[i] = useExtendSymbol && !stencilSymbol.NeuronetBounded.IsEmpty
					? stencilSymbol.NeuronetBounded
					: stencilSymbol.Bounded;

				realRectangles[i] = symbolCoords[idxFnd[i]];
			}

			var coords = Transform(stencilRectangles, realRectangles, layout.Symbols);

			return coords;
		}

		private static Rectangle[] Transform(RectangleD[] stencilRects, Rectangle[] realRects, StencilSymbol[] stencilSymbols)
		{
			var trfCoords = new AffinityTransformer(stencilRects, realRects);

			var rectangles = new Rectangle[stencilSymbols.Length];
			for (var i = 0; i < stencilSymbols.Length; i++)
			{
				ref var stencilSymbol = ref stencilSymbols[i];

				// Output boxes always prefer the neural-network bounds when non-empty, even when
				// the fit used the plain bounds.
				var rectSource = stencilSymbol.NeuronetBounded.IsEmpty
					? stencilSymbol.Bounded
					: stencilSymbol.NeuronetBounded;

				var rect = trfCoords.Transform(rectSource);

				// Floors left and top and ceils right and bottom so the integer box covers the
				// transformed one; e.g. X 3.2 and Right 10.1 become 3 and 11.
				rectangles[i] = Rectangle.FromLTRB(
					(int) Math.Floor(rect.X),
					(int) Math.Floor(rect.Y),
					(int) Math.Ceiling(rect.Right),
					(int) Math.Ceiling(rect.Bottom));
			}

			return rectangles;
		}

		/// <summary>
		/// Position by position, the first pass's symbol is kept unless the second pass's char is
		/// valid there and either the first's is not or both are valid and the second is more
		/// confident. On length mismatch the first array itself is returned, not clones.
		/// </summary>
		protected static Symbol[] MergeSymbols(Symbol[] recognChars1, Symbol[] recognChars2, StencilSymbolLayout stencil)
		{
			if (recognChars1.Length != recognChars2.Length)
				return recognChars1;

			var resultSymbols = new Symbol[recognChars1.Length];
			for (var i = 0; i < recognChars1.Length; i++)
			{
				resultSymbols[i] = recognChars1[i].Clone();

				var isBelongedFirst = stencil.IsCorrectSymbol(recognChars1[i].Char, i);
				var isBelongedSecond = stencil.IsCorrectSymbol(recognChars2[i].Char, i);

				if (isBelongedFirst && isBelongedSecond && recognChars2[i].Confidence > recognChars1[i].Confidence)
					resultSymbols[i] = recognChars2[i].Clone();

				if (!isBelongedFirst && isBelongedSecond)
					resultSymbols[i] = recognChars2[i].Clone();
			}

			return resultSymbols;
		}

		/// <summary>
		/// Results are indexed by position, so parallel iterations write distinct slots. Positions
		/// listed in prerecogPositions are marked as coming from pre-recognition.
		/// </summary>
		protected static Symbol[] RecognizeSymbols(ISymbolRecognizer symbolRecognizer, RecogZoneContext context,
			StencilSymbolLayout layout, IReadOnlyList<Rectangle> symbolsBounds, IList<int> prerecogPositions,
			double minimumSymbolConfidence)
		{
			var results = new Symbol[symbolsBounds.Count];

			if (symbolRecognizer.IsThreadSafe)
			{
				Parallel.For(0, symbolsBounds.Count, position =>
				{
					results[position] = RecognizeSymbol(context, layout, symbolRecognizer, symbolsBounds[position], position, minimumSymbolConfidence);
					if (prerecogPositions.Contains(position)) results[position].Source = Symbol.RecogSource.Prerecog;
				});
			}
			else
			{
				for (var position = 0; position < symbolsBounds.Count; position++)
				{
					results[position] = RecognizeSymbol(context, layout, symbolRecognizer, symbolsBounds[position], position, minimumSymbolConfidence);
					if (prerecogPositions.Contains(position)) results[position].Source = Symbol.RecogSource.Prerecog;
				}
			}

			return results;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static Symbol RecognizeSymbol(RecogZoneContext context, StencilSymbolLayout layout,
			ISymbolRecognizer symbolRecognizer, Rectangle bounds, int position, double lowConfidenceThreshold)
		{
			var symbol = symbolRecognizer.Recognize(context, layout, position, bounds);
			// A null result, or a recognized symbol below the threshold (e.g. 0.4 with threshold
			// 0.5), becomes an unrecognized symbol with the requested bounds; unrecognized results
			// pass through unchanged.
			if (symbol == null || (symbol.IsRecognized && symbol.Confidence < lowConfidenceThreshold))
				symbol = Symbol.CreateUnrecognized(symbol?.Order, bounds);

			return symbol;
		}

		/// <summary>
		/// Product of the confidences at the listed positions; e.g. positions [0, 2] with
		/// confidences 0.9 and 0.8 give 0.72, and no positions give 1.0. The scan resumes after the
		/// last match, so positions must be ascending.
		/// </summary>
		protected static double GetTotalConfidence(Symbol[] symbols, IReadOnlyList<int> recognPositions)
		{
			var resConfidence = 1.0;
			var recognSkips = 0;
			for (var i = 0; i < symbols.Length; i++)
				for (var i1 = recognSkips; i1 < recognPositions.Count; i1++)
					if (i == recognPositions[i1])
					{
						resConfidence *= symbols[i].Confidence;
						recognSkips = i1 + 1;
						break;
					}
			return resConfidence;
		}

		/// <summary>
		/// Применяет правила замены пар символов вида {0,o}, {1,i,l,I} и т.п.
		/// </summary>
		/// <param name="layout">Макет символов.</param>
		/// <param name="symbols">Символы для проверки и замены.</param>
		protected static void ReplaceSymbols(StencilSymbolLayout layout, Symbol[] symbols)
		{
			// Null arrives when no variant was chosen.
			if (symbols == null)
				return;

			for (var i = 0; i < symbols.Length; i++)
			{
				var alphabetGroup = layout.GetAlphabetGroup(i);
				var replacementTable = alphabetGroup.SymbolReplacementTable;
				if (replacementTable == null)
					continue;

				var symbol = symbols[i];
				var replacedChar = replacementTable.Replace(symbol.Char);
				if (replacedChar != symbol.Char)
					symbols[i] = new(replacedChar, symbol.Order, symbol.Bounds, symbol.Confidence, Symbol.RecogSource.Replaced);
			}
		}
	}
}
