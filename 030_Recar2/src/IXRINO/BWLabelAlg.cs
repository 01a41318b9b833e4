/*
 * Finds connected dark regions in a grayscale matrix and returns those whose size falls inside
 * configured limits. FindVerticalLines first breaks each column into runs of pixels below the
 * threshold, storing them column by column and top to bottom in _verticalLines, with each column's
 * index range in _columnLines. Process then grows one object at a time from each unprocessed run
 * with an explicit stack, pulling in touching runs from the neighbouring columns, including
 * diagonal ones. Objects at or under a minimum limit are painted out of the matrix, objects under
 * every maximum become FlatObject results, and the rest are dropped but stay in the matrix.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Recar2.IXRINO
{
    /// <summary>
    /// The working buffers are instance fields that persist and only grow across calls, so one
    /// instance carries them from one Process call to the next and concurrent calls on it would
    /// share them.
    /// </summary>
    public sealed class BWLabelAlg
    {
        /// <summary>
        /// Starting limits assigned by the constructor and by SetDefaults.
        /// </summary>
        public static class Defaults
        {
            public const int SymbolMinSquare = 14;
            public const int SymbolMaxSquare = 160;
            public const int SymbolMinHeight = 4;
            public const int SymbolMaxHeight = 20;
            public const int SymbolMinWidth = 2;
            public const int SymbolMaxWidth = 18;
        }

        /// <summary>
        /// One run of consecutive below-threshold pixels in column X, rows Y1 through Y2 inclusive,
        /// plus a flag that is set once the run has been assigned to an object.
        /// </summary>
        private struct VerticalLineProcessing
        {
            public readonly int X;
            public readonly int Y1;
            public readonly int Y2;

            public bool IsProcessed;

            public int Length
            {
                get => Y2 - Y1 + 1;
            }

            public VerticalLineProcessing(int x, int y1, int y2)
            {
                X = x;
                Y1 = y1;
                Y2 = y2;
                IsProcessed = false;
            }

            /// <summary>
            /// Drops the processing flag, so results carry only coordinates.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static implicit operator VerticalLine(VerticalLineProcessing line)
            {
                return new VerticalLine(line.X, line.Y1, line.Y2);
            }
        }

        /// <summary>
        /// Inclusive index range in _verticalLines holding one column's runs; an empty column has
        /// StartIndex one past EndIndex, so Count is 0.
        /// </summary>
        private struct MatrixColumnLines
        {
            public int StartIndex;
            public int EndIndex;

            public int Count
            {
                get => EndIndex - StartIndex + 1;
            }

            public MatrixColumnLines(int startIndex, int endIndex)
            {
                StartIndex = startIndex;
                EndIndex = endIndex;
            }
        }

        /// <summary>
        /// All runs of the current matrix, ordered by column and then by row; the early stops in
        /// the neighbour searches depend on this order.
        /// </summary>
        private VerticalLineProcessing[] _verticalLines;
        /// <summary>
        /// Per-column ranges into _verticalLines; Process narrows them as runs are used, so later
        /// searches scan fewer entries.
        /// </summary>
        private MatrixColumnLines[] _columnLines;

        /// <summary>
        /// Every run of the object being built, used afterwards to erase or copy it; entry 0 is the
        /// seed.
        /// </summary>
        private int[] _currentObjectLineIndices;
        /// <summary>
        /// Runs still waiting to have their neighbours examined. A run is marked processed before
        /// it is pushed, so it is pushed at most once and the stack never holds more entries than
        /// there are runs.
        /// </summary>
        private int[] _currentObjectLinesStack;

        [Setting("Минимальная площадь", Defaults.SymbolMinSquare, 1, 1000, "Минимальная площадь объекта")]
        public int SymbolMinSquare { get; set; }

        [Setting("Максимальная площадь", Defaults.SymbolMaxSquare, 1, 1000, "Максимальная площадь объекта")]
        public int SymbolMaxSquare { get; set;}

        [Setting("Минимальная высота", Defaults.SymbolMinHeight, 1, 1000, "Минимальная высота объекта")]
        public int SymbolMinHeight { get; set; }

        [Setting("Максимальная высота", Defaults.SymbolMaxHeight, 1, 1000, "Максимальная высота объекта")]
        public int SymbolMaxHeight { get; set; }

        [Setting("Минимальная ширина", Defaults.SymbolMinWidth, 1, 1000, "Минимальная ширина объекта")]
        public int SymbolMinWidth { get; set; }

        [Setting("Максимальная ширина", Defaults.SymbolMaxWidth, 1, 1000, "Максимальная ширина объекта")]
        public int SymbolMaxWidth { get; set; }

        public BWLabelAlg()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            SymbolMinSquare = Defaults.SymbolMinSquare;
            SymbolMaxSquare = Defaults.SymbolMaxSquare;
            SymbolMinWidth = Defaults.SymbolMinWidth;
            SymbolMaxWidth = Defaults.SymbolMaxWidth;
            SymbolMinHeight = Defaults.SymbolMinHeight;
            SymbolMaxHeight = Defaults.SymbolMaxHeight;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void TrimColumn(int columnIndex)
        {
            int begIndex = _columnLines[columnIndex].StartIndex;
            int endIndex = _columnLines[columnIndex].StartIndex;
            if (begIndex <= endIndex)
            {
                if (_verticalLines[begIndex].IsProcessed)
                {
                    begIndex++;
                    for (; begIndex <= endIndex; begIndex++)
                    {
                        if (!_verticalLines[begIndex].IsProcessed)
                        {
                            break;
                        }
                    }

                    _columnLines[columnIndex].StartIndex = begIndex;
                }

                if (endIndex > begIndex &&
                    _verticalLines[endIndex].IsProcessed)
                {
                    endIndex--;
                    for (; endIndex >= begIndex; endIndex--)
                    {
                        if (!_verticalLines[endIndex].IsProcessed)
                        {
                            break;
                        }
                    }

                    _columnLines[columnIndex].EndIndex = endIndex;
                }
            }
        }

        /// <summary>
        /// Labels the matrix and returns the accepted objects in the order of their seed runs,
        /// column by column from the left. The matrix itself is modified: pixels of objects that
        /// are too small are set to 255.
        /// </summary>
        public IReadOnlyList<FlatObject> Process(Matrix matrix, byte threshold)
        {
            Argument.IsNotNull(matrix, nameof(matrix));

            int matrixWidth = matrix.Width;
            // Upper bound on the run count: a column of height H holds at most (H+1)/2 runs when
            // dark and light pixels alternate. E.g. H 5 and W 4 give 15 slots, against an actual
            // maximum of 4 columns times 3 runs, 12.
            int verticalLinesMaxCount = (int)Math.Round((matrix.Height + 1) * (matrixWidth + 1) / 2d, MidpointRounding.AwayFromZero);

            // Reused buffers are not cleared, because every slot this call reads is written
            // earlier in the same call.
            EnsureMinimumLength(ref _columnLines, matrixWidth);
            EnsureMinimumLength(ref _verticalLines, verticalLinesMaxCount);

            int verticalLinesCount = FindVerticalLines(matrix, threshold);
            
            EnsureMinimumLength(ref _currentObjectLineIndices, verticalLinesMaxCount);
            EnsureMinimumLength(ref _currentObjectLinesStack, verticalLinesMaxCount);

            var flatObjects = new List<FlatObject>();

            // Runs are visited in storage order, so each still unprocessed run becomes the seed of
            // a new object and lies in that object's leftmost column.
            for (int i = 0; i < verticalLinesCount; i++)
            {
                ref VerticalLineProcessing line = ref _verticalLines[i];
                if (!line.IsProcessed)
                {
                    line.IsProcessed = true;

                    int objMinY = line.Y1;
                    int objMaxY = line.Y2;

                    int objMinX = line.X;
                    int objMaxX = objMinX;

                    // Square counts pixels exactly, since runs never overlap and each run is added
                    // once.
                    int objSquare = objMaxY - objMinY + 1;

                    _currentObjectLineIndices[0] = i;
                    _currentObjectLinesStack[0] = i;

                    // stackIndex points at the top entry and currentObjectLinesCount at the last
                    // recorded run, both starting on the seed; the loop ends when stackIndex drops
                    // to -1.
                    int stackIndex = 0;
                    int currentObjectLinesCount = 0;

                    while (stackIndex >= 0)
                    {
                        int objectLineIndex = _currentObjectLinesStack[stackIndex];
                        stackIndex--;

                        // Widening the run by one row on each side makes diagonally touching runs
                        // count as neighbours; e.g. a run on rows 5..8 accepts a neighbouring run
                        // on rows 9..12.
                        int objectLineY1 = _verticalLines[objectLineIndex].Y1 - 1;
                        int objectLineY2 = _verticalLines[objectLineIndex].Y2 + 1;
                        // The left neighbour still needs checking: a path can run right and come
                        // back, as in a reversed C whose lower arm is reached only through the
                        // right-hand bar.
                        int columnIndexLeft = _verticalLines[objectLineIndex].X - 1;

                        if (columnIndexLeft >= 0)
                        {
                            // Trimming removes only processed runs from the range, and
                            // FindFirstAdjacentLineIndex skips processed runs anyway, so the
                            // search result does not depend on how far the range shrinks.
                            TrimColumn(columnIndexLeft);

                            int if1 = _columnLines[columnIndexLeft].StartIndex;
                            int if2 = _columnLines[columnIndexLeft].EndIndex;
                            int idx = FindFirstAdjacentLineIndex(if1, if2, objectLineY1, objectLineY2);
                            if (idx != -1)
                            {
                                _verticalLines[idx].IsProcessed = true;

                                stackIndex++;
                                _currentObjectLinesStack[stackIndex] = idx;

                                currentObjectLinesCount++;
                                _currentObjectLineIndices[currentObjectLinesCount] = idx;

                                objSquare += _verticalLines[idx].Length;

                                int lastLineIndex = idx;
                                // Further runs below idx are taken until one starts past the
                                // widened range. No Y2 test is needed here, because the runs are
                                // sorted and disjoint, so every later run ends lower than idx and
                                // already reaches y1.
                                for (int j = idx + 1; j <= if2; j++)
                                {
                                    if (!_verticalLines[j].IsProcessed)
                                    {
                                        if (_verticalLines[j].Y1 > objectLineY2)
                                        {
                                            break;
                                        }

                                        _verticalLines[j].IsProcessed = true;

                                        stackIndex++;
                                        _currentObjectLinesStack[stackIndex] = j;

                                        currentObjectLinesCount++;
                                        _currentObjectLineIndices[currentObjectLinesCount] = j;

                                        objSquare += _verticalLines[j].Length;
                                        lastLineIndex = j;
                                    }
                                }

                                if (columnIndexLeft < objMinX)
                                {
                                    objMinX = columnIndexLeft;
                                }

                                // idx is the topmost and lastLineIndex the bottommost of the runs
                                // just taken, so their ends alone update the vertical extent.
                                if (_verticalLines[idx].Y1 < objMinY)
                                {
                                    objMinY = _verticalLines[idx].Y1;
                                }

                                if (_verticalLines[lastLineIndex].Y2 > objMaxY)
                                {
                                    objMaxY = _verticalLines[lastLineIndex].Y2;
                                }

                                // When the taken block sits at either end of the column range, the
                                // range is shrunk past it; a block in the middle leaves the range
                                // unchanged, and its processed runs are then skipped by the
                                // searches.
                                if (idx == if1)
                                {
                                    _columnLines[columnIndexLeft].StartIndex = lastLineIndex + 1;
                                }
                                else if (lastLineIndex == if2)
                                {
                                    _columnLines[columnIndexLeft].EndIndex = idx - 1;
                                }
                            }
                        }

                        // X + 1: the right neighbour, handled the same way as the left.
                        int columnIndexRight = columnIndexLeft + 2;
                        if (columnIndexRight < matrixWidth)
                        {
                            TrimColumn(columnIndexRight);

                            int if1 = _columnLines[columnIndexRight].StartIndex;
                            int if2 = _columnLines[columnIndexRight].EndIndex;
                            int idx = FindFirstAdjacentLineIndex(if1, if2, objectLineY1, objectLineY2);
                            if (idx != -1)
                            {
                                _verticalLines[idx].IsProcessed = true;

                                stackIndex++;

                                currentObjectLinesCount++;
                                _currentObjectLinesStack[stackIndex] = idx;
                                _currentObjectLineIndices[currentObjectLinesCount] = idx;

                                objSquare += _verticalLines[idx].Length;

                                int lastLineIndex = idx;
                                for (int j = idx + 1; j <= if2; j++)
                                {
                                    if (!_verticalLines[j].IsProcessed)
                                    {
                                        if (_verticalLines[j].Y1 > objectLineY2)
                                        {
                                            break;
                                        }

                                        _verticalLines[j].IsProcessed = true;

                                        stackIndex++;

                                        currentObjectLinesCount++;
                                        _currentObjectLinesStack[stackIndex] = j;
                                        _currentObjectLineIndices[currentObjectLinesCount] = j;

                                        objSquare += _verticalLines[j].Length;
                                        lastLineIndex = j;
                                    }
                                }

                                if (columnIndexRight > objMaxX)
                                {
                                    objMaxX = columnIndexRight;
                                }

                                if (_verticalLines[idx].Y1 < objMinY)
                                {
                                    objMinY = _verticalLines[idx].Y1;
                                }

                                if (_verticalLines[lastLineIndex].Y2 > objMaxY)
                                {
                                    objMaxY = _verticalLines[lastLineIndex].Y2;
                                }

                                if (idx == if1)
                                {
                                    _columnLines[columnIndexRight].StartIndex = lastLineIndex + 1;
                                }
                                else if (lastLineIndex == if2)
                                {
                                    _columnLines[columnIndexRight].EndIndex = idx - 1;
                                }
                            }
                        }
                    }

                    // dy and dx are extents minus one; e.g. an object on rows 10..14 has dy 4.
                    int dy = objMaxY - objMinY;
                    int dx = objMaxX - objMinX;

                    // Minimum limits compare with <=, so with the default SymbolMinHeight of 4 the
                    // rows 10..14 object is erased and an object needs at least six rows. Erased
                    // pixels become 255, which is at or above any threshold, so they count as
                    // background afterwards.
                    if (objSquare <= SymbolMinSquare ||
                        dy <= SymbolMinHeight ||
                        dx <= SymbolMinWidth)
                    {
                        for (int j = 0; j <= currentObjectLinesCount; j++)
                        {
                            MatrixUtility.EraseVerticalLine(matrix, _verticalLines[_currentObjectLineIndices[j]]);
                        }
                    }
                    else if (objSquare < SymbolMaxSquare &&
                             dy < SymbolMaxHeight &&
                             dx < SymbolMaxWidth)
                    {
                        // Copies the runs out of the reused buffer, so the result stays valid
                        // after the next Process call.
                        var objVerticalLines = CopyCurrentObjectLines(currentObjectLinesCount + 1);

                        flatObjects.Add(new FlatObject(objVerticalLines, objSquare, objMinX, objMaxX, objMinY, objMaxY));
                    }
                }
            }

            return flatObjects;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int FindFirstAdjacentLineIndex(int firstLineIndex, int lastLineIndex, int y1, int y2)
        {
            for (int i = firstLineIndex; i <= lastLineIndex; ++i)
            {
                ref var line = ref _verticalLines[i];
                if (!line.IsProcessed &&
                    line.Y2 >= y1)
                {
                    if (line.Y1 > y2)
                    {
                        break;
                    }

                    return i;
                }
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private VerticalLine[] CopyCurrentObjectLines(int linesCount)
        {
            var verticalLines = new VerticalLine[linesCount];
            for (int j = 0; j < verticalLines.Length; j++)
            {
                verticalLines[j] = _verticalLines[_currentObjectLineIndices[j]];
            }

            return verticalLines;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void EnsureMinimumLength<T>(ref T[] array, int length)
        {
            if (array == null || array.Length < length)
            {
                array = new T[length];
            }
        }

        /// <summary>
        /// Walks each column top to bottom through the row-major buffer, stepping by Width, and
        /// records each maximal run of pixels below threshold. isNewLine means a run is open; it
        /// closes at the first pixel at or above threshold and ends on the row before it. E.g. a
        /// column of 255, 10, 20, 255 with threshold 128 gives one run on rows 1..2, and a
        /// threshold of 0 finds no runs at all.
        /// </summary>
        private unsafe int FindVerticalLines(Matrix matrix, byte threshold)
        {
            int matrixWidth = matrix.Width;
            int matrixHeight = matrix.Height;

            int vertLinesCount = 0;
            fixed (byte* pMatrixData = matrix.Data)
            {
                for (int x = 0; x < matrixWidth; x++)
                {
                    bool isNewLine = false;
                    int columnFirstLine = vertLinesCount;
                    int startY = 0;

                    byte* pData = pMatrixData + x;
                    for (int y = 0; y < matrixHeight; y++)
                    {
                        byte pixelValue = *pData;
                        if (isNewLine)
                        {
                            if (pixelValue >= threshold)
                            {
                                isNewLine = false;
                                _verticalLines[vertLinesCount] = new VerticalLineProcessing(x, startY, y - 1);
                                ++vertLinesCount;
                            }
                        }
                        else
                        {
                            if (pixelValue < threshold)
                            {
                                isNewLine = true;
                                startY = y;
                            }
                        }

                        pData += matrixWidth;
                    };

                    // A run still open at the bottom edge ends on the last row.
                    if (isNewLine)
                    {
                        _verticalLines[vertLinesCount] = new VerticalLineProcessing(x, startY, matrixHeight - 1);
                        ++vertLinesCount;
                    }

                    // A column with no runs gets StartIndex one past EndIndex.
                    _columnLines[x] = new MatrixColumnLines(columnFirstLine, vertLinesCount - 1);
                }
            }

            return vertLinesCount;
        }
    }
}
