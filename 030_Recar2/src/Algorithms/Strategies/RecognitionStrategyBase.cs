/*
 * Shared helpers for recognition strategies. They provide the minimum number of candidate
 * rectangles a polarity needs and a count of symbols that line up with candidates within
 * size-scaled tolerances. They also compare symbols with candidates by overlap.
 */
using System;
using Dalledor.Primitives;

namespace Recar2.Algorithms.Strategies
{
    internal abstract class RecognitionStrategyBase
    {
        /// <summary>
        /// ProcessZonePolarity treats fewer candidate rectangles than this as no plate.
        /// </summary>
        protected const int MinPreRecogSymbols = 3;

        protected static int CalculateMatchingSymbolsCount(RecogStencilAlgParameters parameters,
            Rectangle[] preCoords, Symbol[] symbols)
        {
            double segmKdx = parameters.SegmKDX;
            double segmKdy = parameters.SegmKDY;

            int matchedCount = 0;
            foreach (var symbol in symbols)
            {
                var symbolRect = symbol.Bounds;
                var left = symbolRect.X;
                var top = symbolRect.Y;
                var right = symbolRect.Right;
                var bottom = symbolRect.Bottom;

                var recWidth = symbolRect.Width;
                var recHeight = symbolRect.Height;

                // Tolerances scale with the symbol's own size. A symbol 20 pixels wide with
                // SegmKDX 0.25 allows its left and right edges to be off by 5 pixels each.
                double difRecWidth = segmKdx * recWidth;
                double difRecHeight = segmKdy * recHeight;

                int maxImRectIndex = -1;
                // The index starts at -1 and is pre-incremented, so every candidate is tried in
                // order. The break counts each symbol at most once, though one candidate may match
                // several symbols.
                while ((++maxImRectIndex) < preCoords.Length)
                {
                    var x = preCoords[maxImRectIndex].X;
                    var y = preCoords[maxImRectIndex].Y;
                    var r = preCoords[maxImRectIndex].Right;
                    var b = preCoords[maxImRectIndex].Bottom;
                    if (Math.Abs(left - x) <= difRecWidth &&
                        Math.Abs(right - r) <= difRecWidth &&
                        Math.Abs(top - y) <= difRecHeight &&
                        Math.Abs(bottom - b) <= difRecHeight)
                    {
                        matchedCount++;
                        break;
                    }
                }
            }

            return matchedCount;
        }

        private static double GetCenterDist(Rectangle r1, Rectangle r2)
        {
            // Centers use integer division. Rectangles (0,0,10,10) and (6,8,10,10) have centers
            // (5,5) and (11,13), which are sqrt(36 + 64) = 10 apart.
            int centerX1 = r1.X + r1.Width / 2;
            int centerY1 = r1.Y + r1.Height / 2;

            int centerX2 = r2.X + r2.Width / 2;
            int centerY2 = r2.Y + r2.Height / 2;

            return Math.Sqrt((centerX2 - centerX1) * (centerX2 - centerX1) + (centerY2 - centerY1) * (centerY2 - centerY1));
        }

        protected static void GetMatchingSymbolsCoords(Rectangle[] preCoords, Symbol[] symbols)
        {
            double weightOverlap = 0D;
            double weightCenterDist = 0D;
            double confidence = 0D;
            int countValidImRect = 0; // Число совпавших символов.
            bool firstImRect = true;

            foreach (Symbol symbol in symbols)
            {
                Rectangle rect = symbol.Bounds;

                int maxRectArea = 0;
                int maxOverlapArea = 0;
                double imPoint_minDist = 0;
                foreach (Rectangle imRect in preCoords)
                {
                    Rectangle overlap = Rectangle.Intersect(rect, imRect);

                    int area = overlap.Width * overlap.Height;
                    // The strict comparison keeps the first of several equal overlaps. A symbol
                    // that overlaps no candidate keeps an overlap area of 0.
                    if (area > maxOverlapArea)
                    {
                        maxOverlapArea = area;

                        maxRectArea = imRect.Width * imRect.Height;
                        imPoint_minDist = GetCenterDist(rect, imRect);
                    }
                }

                // The ratio is intersection over union. Two 10x10 rectangles overlapping by 50
                // give 50 / (100 + 100 - 50) = 0.333.
                double dOverlap = (double)maxOverlapArea / (rect.Width * rect.Height + maxRectArea - maxOverlapArea);

                if (dOverlap > 0)
                {
                    countValidImRect++;
                    weightCenterDist += imPoint_minDist;
                    weightOverlap += dOverlap;

                    // confidence becomes the product of all positive overlap ratios, starting from
                    // the first ratio rather than from 1.
                    if (firstImRect)
                    {
                        confidence = dOverlap;
                        firstImRect = false;
                    }
                    else
                        confidence *= dOverlap;
                }
            }
        }
    }
}
