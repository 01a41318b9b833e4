/*
 * Matches rectangles of characters found in a frame against plate stencils, and merges candidate
 * zones. Process runs ProcessForStencil for each stencil. ProcessForStencil uses NextStatement to
 * step through every pair of stencil symbols against every pair of found rectangles, projects the
 * stencil onto the frame through RecogMath.Xeim from that anchor pair, and lets FindNearChars
 * assign the remaining rectangles to projected symbols within a tolerance. Per stencil, only the
 * variants with the highest matched count survive. MergeZones separately combines overlapping or
 * vertically close rectangles, repeating single greedy passes until the count stops shrinking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using Dalledor;
using RectR = System.Drawing.Rectangle;

namespace Recar2.IXRINO
{
	/// <summary>
	/// Result for one stencil: each array is indexed by found rectangle and holds the 1-based
	/// stencil symbol matched to it, or 0 when that rectangle is unmatched.
	/// </summary>
	internal struct SymbolStatementVariants
	{
		public SymbolStatementVariants(PlateStencil stencil, IReadOnlyList<int[]> symbolStatements) 
		{
			this.Stencil = stencil;
			this.SymbolStatements = symbolStatements;
		}

		public PlateStencil Stencil { get; }
		public IReadOnlyList<int[]> SymbolStatements { get; }
	}

	/// <summary>
	/// Класс сопоставления ограничивающих прямоугольников двух наборов символов
	/// </summary>
	internal static class SymbolStatement
	{
		/// <summary>
		/// Stencils that yield no variant are dropped, so the result can be shorter than stencils
		/// and is empty when none match.
		/// </summary>
		public static IReadOnlyList<SymbolStatementVariants> Process(IReadOnlyList<RectR> coords,
             IReadOnlyList<PlateStencil> stencils, double segmKdx, double segmKdy, int minPlateWidth, int maxPlateWidth)
		{
			List<SymbolStatementVariants> result = new List<SymbolStatementVariants>(stencils.Count);
			foreach (PlateStencil stencil in stencils) {
				IReadOnlyList<int[]> matches =
						ProcessForStencil(stencil, coords, segmKdx, segmKdy, minPlateWidth, maxPlateWidth);
				if (matches.Count != 0) {
					result.Add(new SymbolStatementVariants(stencil, matches));
				}
			}

			return result;
		}

		/// <summary>
		/// Returned by NextStatement: CorrectNumberCharIdx means the stencil pair moved, so its
		/// rectangles and coefs must be rebuilt; CorrectFoundCharIdx means only the found pair
		/// moved; NoCorrect ends the loop.
		/// </summary>
		private enum Status
		{
			NoCorrect = 0,
			CorrectFoundCharIdx = 1,
			CorrectNumberCharIdx = 2,
		}

		private static IReadOnlyList<int[]> ProcessForStencil(PlateStencil stencil,
			IReadOnlyList<RectR> symbolCoords, double segmKdx, double segmKdy, int minPlateWidth, int maxPlateWidth)
		{
			int maxSymbolCount = symbolCoords.Count;

			IReadOnlyList<StencilSymbol> labelSymbols = stencil.Symbols;
			// перебор всех комбинаций пары из любых достоверных символов и номерной таблички
			TwoPos numCharIdxPos = new TwoPos(0, labelSymbols.Count - 1);
			TwoPos foundCharIdxPos = new TwoPos(0, maxSymbolCount - 1);

			// координаты того, что нашли
			SymbolRectangle[] confSymbols = new SymbolRectangle[2];
			 RectR[] currSymbols = new RectR[2];
			// Координаты ожидаемых(по эталону) соседних символов
			RecogMath.Xeim xeim = new RecogMath.Xeim(labelSymbols);
			// координаты ожид. значений для каждой найденной комбинации
			SymbolRectangle[] expectedSymbols = new SymbolRectangle[labelSymbols.Count];

			List<int[]> matchVariants = new List<int[]>();
			// Starting at 3 means a variant is kept only if at least one rectangle beyond the two
			// anchors matches; ties at the current maximum accumulate without duplicates, and a
			// higher count discards them.
			int maxMatchedSymbols = 3;
			bool isLine2 = stencil.Lines.Count > 1;
			bool isLine2Reverse = false;
			double[] coefs = null;

            // Starting in this state makes the first iteration build confSymbols and coefs before
            // Prepare uses them.
            Status nextStatementStatus = Status.CorrectNumberCharIdx;

            while (nextStatementStatus != Status.NoCorrect) {
				if (nextStatementStatus == Status.CorrectNumberCharIdx) {
					StencilSymbol confSymbol1 = labelSymbols[numCharIdxPos.Begin];
					StencilSymbol confSymbol2 = labelSymbols[numCharIdxPos.End];
					confSymbols[0] = new SymbolRectangle(confSymbol1);
					confSymbols[1] = new SymbolRectangle(confSymbol2);
					// The coefficients depend only on the stencil pair, so they are recomputed
					// only when that pair changes.
					coefs = RecogMath.CalcCoefs(confSymbols);
				}

				currSymbols[0] = symbolCoords[foundCharIdxPos.Begin];
				currSymbols[1] = symbolCoords[foundCharIdxPos.End];
				xeim.Prepare(confSymbols, currSymbols, coefs);

				// Width of the projected plate from the first to the last expected symbol.
				// Projections outside [minPlateWidth, maxPlateWidth] are skipped, but the
				// enumeration still advances. With limits 60..300, a projection from Left 100 to
				// Right 229 gives 130 and is kept.
				double wd = xeim.Last.Right - xeim.First.Left + 1;
				// отбрасываю слишком широкие кластеры
				if ((minPlateWidth <= wd) && (wd <= maxPlateWidth)) {
					xeim.Fill(expectedSymbols);
					int[] nearChars =
							FindNearChars.Process(expectedSymbols, symbolCoords, foundCharIdxPos, numCharIdxPos, segmKdx, segmKdy);
					int matchedSymbols = GetMatchedSymbolsCount(nearChars);
					if (matchedSymbols == maxMatchedSymbols) {
						if (!FindNearCharsInList(matchVariants, nearChars)) {
							matchVariants.Add(nearChars);
						}
					} else if (matchedSymbols > maxMatchedSymbols) {
						maxMatchedSymbols = matchedSymbols;
						matchVariants.Clear();
						matchVariants.Add(nearChars);
						// Every stencil symbol now has a rectangle, so no later pair can score
						// higher and the search stops early.
						if (matchedSymbols == labelSymbols.Count) {
							break;
						}
					}
				}

				// For multi-line stencils each anchor pair is evaluated twice, once as-is and once
				// after foundCharIdxPos.Reverse(). NextStatement runs only after the second pass,
				// when Reverse has been applied twice.
				if (isLine2) {
					foundCharIdxPos.Reverse();
					// Перебор симметрии 1
					if (isLine2Reverse) {
						isLine2Reverse = false;
						nextStatementStatus = NextStatement(labelSymbols.Count, maxSymbolCount, ref numCharIdxPos, ref foundCharIdxPos);
					}
					else {
						isLine2Reverse = true;
					}
				}
				else {
					// Если идёт перебор не симметричных символов (одна строка)
					nextStatementStatus = NextStatement(labelSymbols.Count, maxSymbolCount, ref numCharIdxPos, ref foundCharIdxPos);
				}
			}
			return matchVariants;
		}

		/// <summary>
		/// Advances in a fixed order. For the current stencil pair, the found pair's End moves down
		/// to Begin+1, then Begin advances and End resets. Once the found pairs are used up, the
		/// stencil pair shrinks the same way and the found pair restarts at (0, count-1). With 4
		/// found rectangles the found pairs are (0,3), (0,2), (0,1), (1,3), (1,2), (2,3).
		/// </summary>
		private static Status NextStatement(int stencilSymbolCount, int foundSymbolCount, ref TwoPos numberCharIdx, ref TwoPos foundCharIdx)
		{
		    if (foundCharIdx.End > (foundCharIdx.Begin + 1)) {
		        // Сдвиг правой границы по найденным символам
		        foundCharIdx.End -= 1;
		        return Status.CorrectFoundCharIdx;
		    }
            if (foundCharIdx.Begin < (foundSymbolCount - 2)) {
		        // Если сдвигать правую границу уже бессмысленно
		        // Сдвиг левой границы найденных символов и сброс правой границы по найденным символам
		        foundCharIdx.Begin += 1;
		        foundCharIdx.End = foundSymbolCount - 1;
		        return Status.CorrectFoundCharIdx;
		    }
            if (numberCharIdx.End > (numberCharIdx.Begin + 1)) {
		        // Сдвиг правой границы по символам эталона
		        // Если сдвиг не возможен - переход к след. верис.
		        numberCharIdx.End -= 1;
		        foundCharIdx.Begin = 0;
		        foundCharIdx.End = foundSymbolCount - 1;
		        return Status.CorrectNumberCharIdx;
		    }
            if (numberCharIdx.Begin < (stencilSymbolCount - 2)) {
		        // Если сдвигать правую границу уже бессмысленно
		        // Сдвиг левой границы эталона
		        numberCharIdx.Begin += 1;
		        numberCharIdx.End = stencilSymbolCount - 1;
		        foundCharIdx.Begin = 0;
		        foundCharIdx.End = foundSymbolCount - 1;
		        return Status.CorrectNumberCharIdx;
            }
            // Варианты сопоставления закончились
		    return Status.NoCorrect;
		}

		/// <summary>
		/// Получение кол-ва сопоставленных символов в массиве 
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int GetMatchedSymbolsCount(int[] chars) => chars.Count(t => t != 0);

		/// <summary>
		/// Проверяет наличие в списке элемента для проверки
		/// </summary>
        private static bool FindNearCharsInList(IReadOnlyList<int[]> list, int[] elem)
		{
			// Compares element by element, newest first; repeats occur because different anchor
			// pairs can produce the same assignment.
			for (int i = list.Count - 1; i >= 0; i--) {
				int[] nch = list[i];
				if (nch.Length == elem.Length) {
					bool ok = true;
					for (int j = 0; j < nch.Length; j++) {
						if (nch[j] != elem[j]) {
							ok = false;
							break;
						}
					}

					if (ok) return true;
				}
			}
			return false;
		}
	}

	internal static class FindNearChars
	{
		/// <summary>
		/// Moves position to the first zero entry after it, or to nearChars.Length when none
		/// remains; Process reads that value as the signal that every rectangle is assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static void AdvanceToFirstUnmatchedChar(int[] nearChars, ref int position)
		{
			for (int j = position + 1; j < nearChars.Length; j++) {
				if (nearChars[j] == 0) {
					position = j;
					return;
				}
			}
			position = nearChars.Length;
		}

		/// <summary>
		/// перебирает все символы,
		/// статистика - кол-во сопоставленных символов максимально по такому сравнению
		/// </summary>
		/// <param name="symbolCoords">координаты кластеров</param>
		/// <param name="idxFnd">достоверные 2 символа номера</param>
		/// <param name="idxNbr">границы перебора по элементам всего массива coords</param>
		public static int[] Process(SymbolRectangle[] xeimCoords, IReadOnlyList<RectR> symbolCoords, TwoPos idxFnd, TwoPos idxNbr, double kdx, double kdy)
		{
		    // Values are 1-based stencil indices so that 0 can mean unmatched. The two anchors
		    // come first: idxFnd gives their positions among the found rectangles and idxNbr their
		    // positions in the stencil.
		    var nearChars = new int[symbolCoords.Count];
            nearChars[idxFnd.Begin] = idxNbr.Begin + 1;
			nearChars[idxFnd.End] = idxNbr.End + 1;

			// Starting at -1 lets the helper consider index 0 as the first free slot.
			int curr = -1;
			AdvanceToFirstUnmatchedChar(nearChars, ref curr);

		    for (int i = 0; i < xeimCoords.Length; i++) {
				// The anchor stencil symbols already have their rectangles and are skipped.
				if (i != idxNbr.Begin && i != idxNbr.End) {
					SymbolRectangle xeim = xeimCoords[i];
					double xeimLeft = xeim.Left;
					double xeimRight = xeim.Right;
					double xeimTop = xeim.Top;
					double xeimBottom = xeim.Bottom;
					double xeimWidth = xeimRight - xeimLeft + 1;
					double xeimHeight = xeimBottom - xeimTop + 1;
					// Tolerances scale with the expected symbol size: with width 20 and kdx 0.25,
					// the left edges may differ by at most 5 pixels, and so may the right edges.
					double kdx_width = kdx * xeimWidth;
					double kdy_height = kdy * xeimHeight;

					// Scanning starts at the lowest free rectangle. Each expected symbol takes the
					// first unassigned rectangle whose four edges all fit the tolerance, so the
					// assignment is greedy in stencil order.
					for (int j = curr; j < nearChars.Length; j++) {
						if (nearChars[j] == 0) {
							RectR rect = symbolCoords[j];
							// если разница между соответствующими краями не превышает допуска
							if ((Math.Abs(xeimLeft - rect.Left) <= kdx_width)
								 && (Math.Abs(xeimRight - rect.Right) <= kdx_width)
								 && (Math.Abs(xeimTop - rect.Top) <= kdy_height)
								 && (Math.Abs(xeimBottom - rect.Bottom) <= kdy_height)) {
								nearChars[j] = i + 1;
								// The scan start moves forward only when the lowest free slot is
								// the one taken.
								if (j == curr) {
									AdvanceToFirstUnmatchedChar(nearChars, ref curr);
								}
								break;
							}
						}
					}

					// Every found rectangle is assigned, so the remaining stencil symbols cannot
					// match anything.
					if (curr >= nearChars.Length) {
						break;
					}
				}
			}

			return nearChars;
		}
	}

    /// <summary>
    /// In each pass a zone pairs with at most one later partner, and the merged rectangle is not
    /// compared again within that pass, so chains of overlaps need repeated passes.
    /// </summary>
    public static class MergeZones
    {
        /// <summary>
		/// Обьединение зон по области - возвращает обьединённые зоны многократной итерацией
		/// </summary>
		public static IReadOnlyCollection<RectR> MultipleMergeIntersectZones(RectR[] zones, double thIntersect, int numIteration)
        {
            // Stops when a pass merges nothing, which leaves the length unchanged, or after
            // numIteration passes; with numIteration 0 the input array itself is returned.
            RectR[] iterationInput = zones;
            RectR[] iterationOutput = zones;
            for (int i = 0; i < numIteration; i++) {
                iterationOutput = OnlyMergeIntersectZones(iterationInput, thIntersect).ToArray();
                if (iterationOutput.Length == iterationInput.Length)
                    break;
                iterationInput = iterationOutput;
            }

            return iterationOutput;
        }

        /// <summary>
		/// Обьединение зон по области - возвращает обьединённые зоны только одну итерацию
		/// </summary>
		public static IReadOnlyCollection<RectR> OnlyMergeIntersectZones(RectR[] zones, double thIntersect)
        {
            List<RectR> outList = new List<RectR>(zones.Length);
            bool[] check = new bool[zones.Length];
            // The loop stops before the last zone because it has no later partner; it is appended
            // after the loop if still unmerged. A merged zone takes the output position of its
            // first member.
            for (int i = 0; i < zones.Length - 1; i++) {
                if (!check[i]) {
                    RectR t = zones[i];
                    bool isAdd = false;
                    for (int j = i + 1; j < zones.Length; j++) {
                        RectR b = zones[j];
                        RectR q;
                        if (check[j]) continue;
                        isAdd = MergeTwoIntersectZones(t, b, thIntersect, out q);
                        if (isAdd) {
                            outList.Add(q);
                            check[i] = true;
                            check[j] = true;
                            break;
                        }
                    }

                    if (!isAdd) {
                        outList.Add(t);
                    }
                }
            }

            // добавление последней зоны, не участвовавшей в итерации циклов по 2ум зонам 
            if (zones.Length > 0 && !check[zones.Length - 1]) {
                outList.Add(zones[zones.Length - 1]);
            }

            return outList;
        }

        /// <summary>
		/// Обьединение двух зон - в зависимости от условия Intersect
		/// </summary>
		public static bool MergeTwoIntersectZones(RectR zone1, RectR zone2, double thIntersect, out RectR mergedZone)
        {
            mergedZone = new RectR();
            bool isIntersect = false;
            // Rectangle.Right and Bottom equal X+Width and Y+Height, so right > left and bottom >
            // top mean a positive overlap.
            int left = Math.Max(zone1.Left, zone2.Left);
            int right = Math.Min(zone1.Right, zone2.Right);
            int top = Math.Max(zone1.Top, zone2.Top);
            int bottom = Math.Min(zone1.Bottom, zone2.Bottom);
            if ((right > left) && (bottom > top)) {
                int intersectX = right - left;
                int intersectY = bottom - top;
                int intersectS = intersectX * intersectY;
                int zone1S = zone1.Width * zone1.Height;
                int zone2S = zone2.Width * zone2.Height;
                // Takes the larger of the two overlap ratios, so a small zone lying mostly inside
                // a large one still merges. Zones 10x10 at (0,0) and 20x20 at (5,5) overlap by 5x5
                // = 25, giving ratios 0.25 and 0.0625; they merge into (0,0,25,25) when
                // thIntersect < 0.25.
                double zoneMaxKdIntersect = Math.Max((double)intersectS / zone1S, (double)intersectS / zone2S);
                if (zoneMaxKdIntersect > thIntersect) {
                    int leftNew = Math.Min(zone1.Left, zone2.Left);
                    int rightNew = Math.Max(zone1.Right, zone2.Right);
                    int topNew = Math.Min(zone1.Top, zone2.Top);
                    int bottomNew = Math.Max(zone1.Bottom, zone2.Bottom);
                    // The merged zone is the bounding box of both inputs.
                    mergedZone = new RectR(leftNew, topNew, rightNew - leftNew, bottomNew - topNew);
                    isIntersect = true;
                }
            }

            return isIntersect;
        }

        /// <summary>
		/// Обьединение зон по вертиколу - возвращает обьединённые зоны. Многократно (до numIteration раз)
		/// </summary>
		public static IReadOnlyCollection<RectR> MultipleMergeVerticalZones(RectR[] zones, double maxDistanceY, double thIntersectX, int numIteration)
        {
            // Same stopping rule as MultipleMergeIntersectZones: no change in length, or
            // numIteration passes.
            RectR[] iterationInput = zones;
            RectR[] iterationOutput = zones;
            for (int i = 0; i < numIteration; i++) {
                iterationOutput = OnlyMergeVerticalZones(iterationInput, maxDistanceY, thIntersectX).ToArray();
                if (iterationOutput.Length == iterationInput.Length)
                    break;
                iterationInput = iterationOutput;
            }

            return iterationOutput;
        }

        /// <summary>
		/// Обьединение зон по вертикали - возвращает обьединённые зоны. Только одну итерацию
		/// </summary>
		public static IReadOnlyCollection<RectR> OnlyMergeVerticalZones(RectR[] zones, double maxDistanceY, double thIntersectX)
        {
            List<RectR> outList = new List<RectR>(zones.Length);
            bool[] check = new bool[zones.Length];
            for (int i = 0; i < zones.Length - 1; i++) {
                if (!check[i]) {
                    RectR t = zones[i];
                    bool isAdd = false;
                    for (int j = i + 1; j < zones.Length; j++) {
                        RectR b = zones[j];
                        RectR q;
                        if (check[j]) continue;
                        isAdd = MergeTwoVerticalZones(t, b, maxDistanceY, thIntersectX, out q);
                        if (isAdd) {
                            outList.Add(q);
                            check[i] = true;
                            check[j] = true;
                            break;
                        }
                    }

                    if (!isAdd) {
                        outList.Add(t);
                    }
                }
            }

            // добавление последней зоны, которая не участвовала в обработке цикла
            if (zones.Length > 0 && !check[zones.Length - 1]) {
                outList.Add(zones[zones.Length - 1]);
            }

            return outList;
        }

        /// <summary>
		/// Проверка 2х зон по условию: они расположены вертикально и имеют область пересечения (по X)
		/// </summary>
		public static bool MergeTwoVerticalZones(RectR zone1, RectR zone2, double maxDistanceY, double thIntersectX, out RectR mergedZone)
        {
            mergedZone = new RectR();
            bool isComplyCondition = false;
            // проверка вертикального расположения
            double centerOfZone1Y = (zone1.Top + zone1.Bottom) / 2.0;
            // Only vertical centres are compared: the zones qualify when their Y centres are at
            // most maxDistanceY apart.
            if (Math.Abs((zone2.Top + zone2.Bottom) / 2.0 - centerOfZone1Y) <= maxDistanceY) {
                // проверка индекса пересечения
                int left = Math.Max(zone1.Left, zone2.Left);
                int right = Math.Min(zone1.Right, zone2.Right);
                if (right > left) {
                    int intersectX = right - left;
                    double zone1KdIntersect = (double)intersectX / zone1.Width;
                    double zone2KdIntersect = (double)intersectX / zone2.Width;
                    // Averages the overlap width relative to each zone's width. Widths 40 and 20
                    // with an overlap of 20 give (0.5 + 1.0) / 2 = 0.75, which must reach
                    // thIntersectX.
                    double zoneAverageKdIntersect = (zone1KdIntersect + zone2KdIntersect) / 2.0;
                    if (zoneAverageKdIntersect >= thIntersectX) {
                        int leftNew = Math.Min(zone1.Left, zone2.Left);
                        int rightNew = Math.Max(zone1.Right, zone2.Right);
                        int topNew = Math.Min(zone1.Top, zone2.Top);
                        int bottomNew = Math.Max(zone1.Bottom, zone2.Bottom);
                        mergedZone = new RectR(leftNew, topNew, rightNew - leftNew, bottomNew - topNew);
                        isComplyCondition = true;
                    }
                }
            }

            return isComplyCondition;
        }
    }
}
