using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor.IPL;
using Dalledor.IPL.Algorithms;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    /// <summary>
    /// An index range over a sequence; Reverse swaps its ends so a range can be walked backwards.
    /// </summary>
    ref struct TwoPos
    {
        public int Begin;   // Начало последовательности.
        public int End;     // Окончание последовательности.

        public TwoPos(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        public void Reverse() => (Begin, End) = (End, Begin);

        public override string ToString() => $"{Begin} -> {End}";
    }

    readonly struct SymbolStatementVariants
    {
        public PlateStencilData Stencil { get; }

        public int LayoutIndex { get; }
        
        public IReadOnlyList<int[]> SymbolStatements { get; }
        

        public SymbolStatementVariants(PlateStencilData stencil, int layoutIndex, IReadOnlyList<int[]> symbolStatements)
        {
            Stencil = stencil;
            LayoutIndex = layoutIndex;
            SymbolStatements = symbolStatements;
        }

        public override string ToString() => Stencil.ToString();
    }

    static class SymbolStatement
    {
        /// <summary>
        /// Tries every layout of every stencil and keeps only the layouts that produced at least
        /// one fit.
        /// </summary>
        public static IReadOnlyList<SymbolStatementVariants> Process(
            IReadOnlyList<Rectangle> coords,
            IReadOnlyCollection<PlateStencilData> stencils,
            double segmKdx,
            double segmKdy,
            int minPlateWidth,
            int maxPlateWidth)
        {
            var matchResults = new List<SymbolStatementVariants>(stencils.Count);
            foreach (var stencil in stencils)
            {
                for (int i = 0; i < stencil.SymbolsLayouts.Count; i++)
                {
                    var statements = ProcessForLayout(
                        stencil.SymbolsLayouts[i],
                        coords,
                        segmKdx,
                        segmKdy,
                        minPlateWidth,
                        maxPlateWidth);

                    if (statements.Count != 0)
                    {
                        matchResults.Add(new SymbolStatementVariants(
                            stencil,
                            i,
                            statements));
                    }
                }
            }

            return matchResults;
        }

        /// <returns>
        /// Массив, соответствующих символам, номеров символов, найденных на кадре.
        /// </returns>
        private static IReadOnlyList<int[]> ProcessForLayout(
            StencilSymbolLayout layout,
            IReadOnlyList<Rectangle> symbolCoords,
            double segmKdx,
            double segmKdy,
            int minPlateWidth,
            int maxPlateWidth)
        {
            var stencilCoords = layout.Symbols;

            var result = new List<int[]>();

            int stencilSymbolCount = stencilCoords.Length;                      // Число символов в стенсиле.
            int foundSymbolCount = symbolCoords.Count;                          // Число символов, найденных на кадре.

            // Each fit maps one pair of stencil symbols onto one pair of found boxes.
            var numberBounds = new TwoPos(0, stencilSymbolCount - 1);           // Пара чисел определяющая начало и конец последовательности подбираемых символов.
            var foundBounds = new TwoPos(0, foundSymbolCount - 1);              // Пара чисел определяющая начало и конец последовательности найденных символов.

            var mainRects = new RectangleD[2];                                  // Основные координаты.
            var subRects = new Rectangle[2];                                    // Вспомогательные координаты.

            var symbRects = new RectangleD[stencilSymbolCount];                 // Координаты символов на выходном кадре.
            
            
            // ----- Локальные переменные метода. -----
            int maxSymbolsCount = 3;                                            // Максимальное число распознанных символов.
            // For multi-line layouts, every range pair is tried twice, once forward and once with
            // the found range reversed.
            bool multiLine = layout.Lines.Count > 1;                            // Номерная пластина содержит несколько строк.
            bool moveforward = true;                                            // Идем вперед по буферу найденных символов.
            var status = Status.CorrectNumberCharIdx;
            // ----------------------------------------

            while (status != Status.NoCorrect)
            {
                // Изменились последние два номера символа в стенсиле.
                if (status == Status.CorrectNumberCharIdx)
                {
                    mainRects[0] = stencilCoords[numberBounds.Begin].Bounded;
                    mainRects[1] = stencilCoords[numberBounds.End].Bounded;
                }

                // Подбираем аффинное преобразование.
                subRects[0] = symbolCoords[foundBounds.Begin];
                subRects[1] = symbolCoords[foundBounds.End];
                // The transform maps the two stencil boxes onto the two found boxes, which places
                // the whole stencil on the frame.
                var affineTransform = new AffinityTransformer(mainRects, subRects);

                var symbolLT = affineTransform.Transform(stencilCoords[0].Bounded);
                var symbolRB = affineTransform.Transform(stencilCoords[^1].Bounded);
                // The width spans from the left of the first symbol to the right of the last,
                // inclusive, e.g. X 10 and Right 109 give 100.
                double plateWidth = symbolRB.Right - symbolLT.X + 1;
                
                // Fits whose placed plate is outside the width limits are skipped without
                // matching.
                if (minPlateWidth <= plateWidth && plateWidth <= maxPlateWidth)
                {
                    // Вычисляем положение остальных символов в стенсиле.
                    symbRects[0] = symbolLT;
                    for (int i = 1; i < symbRects.Length - 1; i++)
                    {
                        symbRects[i] = affineTransform.Transform(stencilCoords[i].Bounded);
                    }

                    symbRects[^1] = symbolRB;

                    // Определяем, какие из найденных на кадре символов соответствуют элементам стенсила.
                    int[]         statement   = FindNearChars.Process(symbRects, symbolCoords, foundBounds, numberBounds, segmKdx, segmKdy);
                    int[]         newStatement = statement;
                    int           symCount     = GetMatchedSymbolsCount(newStatement);

                    // A fit with the same count is added only once; duplicates are compared
                    // element by element.
                    if (symCount == maxSymbolsCount)
                    {
                        // Если такое соответствие уже есть, то оставляем как было
                        if (!FindNearCharsInList(result, newStatement))
                            result.Add(newStatement);
                    }
                    else if (symCount > maxSymbolsCount)
                    {
                        // A better fit discards all earlier results, and a fit covering every
                        // stencil symbol ends the search.
                        maxSymbolsCount = symCount;
                        result.Clear();
                        result.Add(newStatement);
                        if (symCount == stencilSymbolCount)
                            break;
                    }

                }

                // Reversal alternates moveforward, so the ranges advance only every second pass on
                // multi-line layouts.
                if (multiLine)
                {
                    foundBounds.Reverse();
                    moveforward = !moveforward;
                }
                
                if (moveforward)
                    status = NextStatement(stencilSymbolCount, foundSymbolCount, ref numberBounds, ref foundBounds);
            }
            return result;
        }

        /// <summary>
        /// Определение следующего шага подбора стенсила.
        /// </summary>
        /// <param name="stencilSymbolCount">Число символов в стенсиле.</param>
        /// <param name="foundSymbolCount">Число найденных на кадре символов.</param>
        /// <param name="numberCharIdx">Диаграмма перебора символов на стенсиле.</param>
        /// <param name="foundCharIdx">Диаграмма перебора символов на кадре.</param>
        /// <returns>Статус выбора следующего варианта сравнения.</returns>
        private static Status NextStatement(int stencilSymbolCount, int foundSymbolCount, ref TwoPos numberCharIdx, ref TwoPos foundCharIdx)
        {
            // Если не все найденные символы на кадре подставили, то меняем их.
            if (foundCharIdx.End > (foundCharIdx.Begin + 1))
            {
                foundCharIdx.End--;
                return Status.CorrectFoundCharIdx;
            }

            // Если не перебрали все начальные части диапазона найденных на кадре символов, то меняем их.
            if (foundCharIdx.Begin < foundSymbolCount - 2)
            {
                foundCharIdx.Begin++;
                foundCharIdx.End = foundSymbolCount - 1;
                return Status.CorrectFoundCharIdx;
            }

            // Если не все символы стенсила подставили, то меняем их.
            if (numberCharIdx.End > (numberCharIdx.Begin + 1))
            {
                numberCharIdx.End--;

                foundCharIdx.Begin = 0;
                foundCharIdx.End = foundSymbolCount - 1;
                return Status.CorrectNumberCharIdx;
            }

            // Если не перебрали все начальные части диапазона - стенсила, то меняем их.
            if (numberCharIdx.Begin < stencilSymbolCount - 2)
            {
                numberCharIdx.Begin++;
                numberCharIdx.End = stencilSymbolCount - 1;

                foundCharIdx.Begin = 0;
                foundCharIdx.End = foundSymbolCount - 1;
                return Status.CorrectNumberCharIdx;
            }

            // Заполнили матрицу распознавания номерных пластин.
            return Status.NoCorrect;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int GetMatchedSymbolsCount(int[] chars)
        {
            int matchedCount = 0;
            foreach (int c in chars)
            {
                if (c != 0)
                    matchedCount++;
            }

            return matchedCount;
        }

        /// <summary>
        /// Проверяет, есть ли соответствие в списке их характеристик для данного элемента.
        /// </summary>
        /// <param name="list">Список проверяемых элементов.</param>
        /// <param name="elem">Элемент, для которого выполняется поиск подходящих характериcтик.</param>
        /// <returns>True, если соответствие было найдено, иначе False.</returns>
        private static bool FindNearCharsInList(IReadOnlyList<int[]> list, int[] elem)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var diag = list[i];
                if (diag.Length == elem.Length)
                {
                    bool equals = true;
                    for (int j = 0; j < diag.Length; j++)
                    {
                        if (diag[j] != elem[j])
                        {
                            equals = false;
                            break;
                        }
                    }

                    if (equals)
                        return true;
                }
            }

            return false;
        }
        
        private enum Status
        {
            NoCorrect,
            CorrectFoundCharIdx,
            CorrectNumberCharIdx
        }
    }
}
