/*
 * Finds 8-connected groups of pixels whose brightness is below a threshold in a Matrix. It returns
 * each group that fits the SymbolProperties size window and erases from the matrix each group that
 * falls under a minimum. ProcessV cuts each column into vertical runs with FindVerticalLines;
 * ProcessH cuts each row into horizontal runs with FindHorizontalLines. Both then grow each group
 * with an explicit stack, merging unprocessed runs in the two neighbouring columns or rows that
 * touch the current run widened by one pixel at each end. All runs and per-column or per-row
 * ranges sit in instance buffers reused between calls, so concurrent calls on one instance would
 * share them.
 */
using Dalledor.Imaging;
using System.Runtime.CompilerServices;

namespace Recar2.Algorithms;

public sealed class BWLabelAlg
{
    /// <summary>
    /// Every run found by the last scan, ordered by column (or row) and, within it, by starting
    /// position; IsProcessed marks runs already taken into some group.
    /// </summary>
    private LineProcessing[] _lines = null!;
    /// <summary>
    /// One entry per column in ProcessV or per row in ProcessH, giving the inclusive index range of
    /// that line's runs in _lines; grouping narrows these ranges as runs are used.
    /// </summary>
    private MatrixLines[] _matrixLines = null!;
    /// <summary>
    /// Indices of every run in the group being built, with the seed run in slot 0; read back when
    /// the group is erased or copied out.
    /// </summary>
    private int[] _currentObjectLineIndices = null!;
    /// <summary>
    /// Depth-first work stack of runs whose neighbours are still to be examined; a run is pushed
    /// when it is marked processed, so each run is pushed once and the stack never outgrows the run
    /// count.
    /// </summary>
    private int[] _currentObjectLinesStack = null!;

    /// <summary>
    /// Buffers start unallocated and are sized on each call by EnsureMinimumLength, so an instance
    /// can be reused for matrices of different sizes.
    /// </summary>
    public BWLabelAlg()
    {
    }

    /// <summary>
    /// Labels groups built from vertical runs; pixels with brightness below threshold belong to
    /// runs. Each returned FlatObject carries columns as MinX/MaxX, rows as MinY/MaxY and the pixel
    /// count as Square.
    /// </summary>
    public IReadOnlyList<FlatObject<VerticalLine>> ProcessV(Matrix matrix, int threshold, SymbolProperties symbolProperties)
    {
        Verify.Argument.IsNotNull(matrix);
        Verify.Argument.IsNotNull(symbolProperties);

        // Если матрица имеет размеры m x n - вертикальных линий может быть не больше n (одна линия в данном столбце),
        // Число горизонтальных линий не превысит математическое округление (в большую сторону) значения полусуммы от
        // умножения ее длины на число перпендикулярных линий (m + 1) и от умножения ее ширины на число параллельных
        // линий (n + 1): m * (n + 1) /2 + n * (m + 1) /2. Это число заведомо больше возможного числа символов,
        // однако использование более низкого порога ведет к снижению скорости матричных преобразований,
        // так как значительно чаще потребуется расширение буферов под линии.
        int width = matrix.Width;
        // A column of height H holds at most ceil(H/2) runs, because runs are separated by at
        // least one pixel at or above the threshold, and W * ceil(H/2) never exceeds (H+1)(W+1)/2;
        // e.g. H 5 and W 4 allow at most 4 * 3 = 12 runs against a bound of 30 / 2 = 15.
        int maxLines = (int)Math.Round(((matrix.Height + 1) * (width + 1)) / 2.0, MidpointRounding.AwayFromZero);

        // The scan writes one range per column and up to maxLines runs, so both buffers must be
        // sized before FindVerticalLines runs.
        EnsureMinimumLength(ref _matrixLines, width);
        EnsureMinimumLength(ref _lines, maxLines);

        // Rescanning recreates every LineProcessing with IsProcessed false, which discards the
        // flags left by an earlier call.
        int linesCount = FindVerticalLines(matrix, threshold);

        // A run joins a group only once, so linesCount, itself at most maxLines, bounds both the
        // stack and the index list.
        EnsureMinimumLength(ref _currentObjectLineIndices, maxLines);
        EnsureMinimumLength(ref _currentObjectLinesStack, maxLines);

        List<FlatObject<VerticalLine>>? objectsList = new();
        // Runs are visited in scan order; any run not already absorbed by an earlier group seeds a
        // new one.
        for (int lineIndex = 0; lineIndex < linesCount; lineIndex++)
        {
            ref LineProcessing currentLine = ref _lines[lineIndex];
            if (currentLine.IsProcessed == false)
            {
                currentLine.IsProcessed = true;
                // y and maxY track the group's row extent, mtriX and maxX its column extent, and
                // square its pixel count; all start from the seed run.
                int y = currentLine.D1;
                int maxY = currentLine.D2;
                int mtriX = currentLine.Offset;
                int maxX = mtriX;
                int square = maxY - y + 1; // Площадь строк, входящих в объект

                _currentObjectLineIndices[0] = lineIndex;
                _currentObjectLinesStack[0] = lineIndex;
                // Index of the stack top; -1 means no run is left to expand and the group is
                // complete.
                int currentObjectLinesStackIndex = 0;
                // Index of the last filled slot of _currentObjectLineIndices, so the group holds
                // currentObjectLineN + 1 runs.
                int currentObjectLineN = 0;

                // Начало обработки объекта
                while (currentObjectLinesStackIndex >= 0)
                {
                    // S T E P 1.  Найдем линии, объединившиеся с текущей линией currentLine.
                    int currentLineIndex = _currentObjectLinesStack[currentObjectLinesStackIndex--];
                    ref LineProcessing currentLineProcessing = ref _lines[currentLineIndex];

                    // The span is widened by one row each way so runs that touch only at a corner
                    // still merge; e.g. a run over rows 10..14 accepts neighbours with D2 >= 9 and
                    // D1 <= 15, so a run over 15..20 joins and one over 16..18 does not.
                    int d1 = currentLineProcessing.D1 - 1;
                    int d2 = currentLineProcessing.D2 + 1;
                    // Left neighbour column, Offset - 1; column 0 has none and skips this block.
                    int matrixLineIndex1 = currentLineProcessing.Offset - 1;
                    if (matrixLineIndex1 >= 0)
                    {
                        ref MatrixLines matrixLine = ref _matrixLines[matrixLineIndex1];
                        // Trim first, so the search does not start on a run that is already
                        // processed.
                        Trim(ref matrixLine);
                        int startIndex = matrixLine.StartIndex;
                        int endIndex = matrixLine.EndIndex;
                        int index1 = FindFirstAdjacentLineIndex(startIndex, endIndex, d1, d2);
                        if (index1 != -1)
                        {
                            // Линия 'index' является смежной - объединяем.
                            ref LineProcessing line = ref _lines[index1];
                            // Marking before pushing keeps the run from being picked up again when
                            // another run of the same group searches this column.
                            line.IsProcessed = true;
                            _currentObjectLinesStack[++currentObjectLinesStackIndex] = index1;
                            _currentObjectLineIndices[++currentObjectLineN] = index1;
                            square += line.Length;

                            int index2 = index1;
                            // Runs in a column are ordered by D1 and do not overlap, so after the
                            // first match every further unprocessed run up to the first one
                            // starting after d2 also touches the current run; processed runs in
                            // between are skipped without ending the loop.
                            for (int i = index1 + 1; i <= endIndex; i++)
                            {
                                ref LineProcessing line1 = ref _lines[i];
                                if (line1.IsProcessed == false)
                                {
                                    if (line1.D1 > d2)
                                    {
                                        break;
                                    }

                                    line1.IsProcessed = true;
                                    _currentObjectLinesStack[++currentObjectLinesStackIndex] = i;
                                    _currentObjectLineIndices[++currentObjectLineN] = i;
                                    square += line1.Length;
                                    // index2 ends on the lowest merged run, which therefore has
                                    // the largest D2 of the block and feeds maxY below.
                                    index2 = i;
                                }
                            }

                            // Обновим минимальный X объекта
                            if (matrixLineIndex1 < mtriX)
                            {
                                mtriX = matrixLineIndex1;
                            }

                            // Обновим минимальный Y объекта
                            if (line.D1 < y)
                            {
                                y = line.D1;
                            }

                            // Обновим максимальный Y объекта
                            if (_lines[index2].D2 > maxY)
                            {
                                maxY = _lines[index2].D2;
                            }

                            // Скорректируем границы поиска смежных линий
                            if (index1 == startIndex)
                            {
                                // The merged block starts the column's range, so StartIndex moves
                                // past it and later searches skip it; a block ending the range
                                // shrinks EndIndex instead, and a block in the middle leaves the
                                // range unchanged.
                                _matrixLines[matrixLineIndex1].StartIndex = index2 + 1;
                            }
                            else if (index2 == endIndex)
                            {
                                _matrixLines[matrixLineIndex1].EndIndex = index1 - 1;
                            }
                        }
                    }

                    // Right neighbour column, Offset + 1; handled like the left one except that it
                    // can raise maxX instead of lowering mtriX.
                    int matrixLineIndex2 = matrixLineIndex1 + 2;
                    if (matrixLineIndex2 < width)
                    {
                        ref MatrixLines matrixLine = ref _matrixLines[matrixLineIndex2];
                        Trim(ref matrixLine);

                        int startIndex = matrixLine.StartIndex;
                        int endIndex = matrixLine.EndIndex;
                        int index1 = FindFirstAdjacentLineIndex(startIndex, endIndex, d1, d2);
                        if (index1 != -1)
                        {
                            // Линия 'index' является смежной - объединяем.
                            ref LineProcessing line = ref _lines[index1];
                            line.IsProcessed = true;
                            _currentObjectLinesStack[++currentObjectLinesStackIndex] = index1;
                            _currentObjectLineIndices[++currentObjectLineN] = index1;
                            square += line.Length;

                            int index2 = index1;
                            for (int i = index1 + 1; i <= endIndex; i++)
                            {
                                ref LineProcessing line1 = ref _lines[i];
                                if (line1.IsProcessed == false)
                                {
                                    if (line1.D1 > d2)
                                    {
                                        break;
                                    }

                                    line1.IsProcessed = true;
                                    _currentObjectLinesStack[++currentObjectLinesStackIndex] = i;
                                    _currentObjectLineIndices[++currentObjectLineN] = i;
                                    square += line1.Length;
                                    index2 = i;
                                }
                            }

                            // Обновим максимальный X объекта
                            if (matrixLineIndex2 > maxX)
                            {
                                maxX = matrixLineIndex2;
                            }

                            // Обновим минимальный Y объекта
                            if (line.D1 < y)
                            {
                                y = line.D1;
                            }

                            // обновим максимальный Y объекта
                            if (_lines[index2].D2 > maxY)
                            {
                                maxY = _lines[index2].D2;
                            }

                            // Скорректируем границы поиска смежных линий
                            if (index1 == startIndex)
                            {
                                _matrixLines[matrixLineIndex2].StartIndex = index2 + 1;
                            }
                            else if (index2 == endIndex)
                            {
                                _matrixLines[matrixLineIndex2].EndIndex = index1 - 1;
                            }
                        }
                    }
                }

                // Extents are inclusive: a group over columns 3..7 is 5 wide.
                int width1 = maxX - mtriX + 1;
                int height = maxY - y + 1;
                // A group failing any minimum is erased from the matrix, and one within every
                // maximum is returned; a group that meets the minimums but exceeds a maximum is
                // neither erased nor returned.
                if (square < symbolProperties.MinSquare || height < symbolProperties.MinHeight || width1 < symbolProperties.MinWidth)
                {
                    // Найден фантом, объект размером не более одного пиксела на экране.
                    // Удалим его.
                    for (int i = 0; i <= currentObjectLineN; i++)
                    {
                        // Each run of the group is converted back to a VerticalLine and passed to
                        // MatrixUtility.EraseVerticalLine.
                        MatrixUtility.EraseVerticalLine(matrix, (VerticalLine)_lines[_currentObjectLineIndices[i]]);
                    }
                }
                else if (square <= symbolProperties.MaxSquare && height <= symbolProperties.MaxHeight && width1 <= symbolProperties.MaxWidth)
                {
                    // The indices live in a scratch buffer that the next group overwrites, so the
                    // runs are copied into an array owned by the returned object.
                    VerticalLine[] objectLines = CopyCurrentObjectVerticalLines(currentObjectLineN + 1);
                    objectsList.Add(new FlatObject<VerticalLine>(objectLines, square, mtriX, maxX, y, maxY));
                }
            }
        }

        return objectsList;
    }

    /// <summary>
    /// Horizontal counterpart of ProcessV: runs lie along rows, so Offset is the row and D1..D2 the
    /// column span, and neighbours are searched in the rows above and below.
    /// </summary>
    public IReadOnlyList<FlatObject<HorizontalLine>> ProcessH(Matrix matrix, int threshold, SymbolProperties symbolProperties)
    {
        Verify.Argument.IsNotNull(matrix);
        Verify.Argument.IsNotNull(symbolProperties);

        int matrixWidth = matrix.Width;
        int matrixHeight = matrix.Height;

        // Если матрица имеет размеры m x n - горизонтальных линий может быть не больше m (одна линия в данной строке),
        // Число горизонтальных линий не превысит математическое округление (в большую сторону) значения полусуммы от
        // умножения ее длины на число перпендикулярных линий (m + 1) и от умножения ее ширины на число параллельных
        // линий (n + 1): m * (n + 1) /2 + n * (m + 1) /2. Это число заведомо больше возможного числа символов,
        // однако использование более низкого порога ведет к снижению скорости матричных преобразований,
        // так как значительно чаще потребуется расширение буферов под линии.
        int maxLines = (int)Math.Round(((matrixHeight + 1) * (matrixWidth + 1)) / 2.0, MidpointRounding.AwayFromZero);

        // Here _matrixLines needs one range per row, not per column.
        EnsureMinimumLength(ref _matrixLines, matrixHeight);
        EnsureMinimumLength(ref _lines, maxLines);

        // As in ProcessV, the scan resets every IsProcessed flag and must follow the buffer
        // sizing.
        int linesCount = FindHorizontalLines(matrix, threshold);
        EnsureMinimumLength(ref _currentObjectLineIndices, maxLines);
        EnsureMinimumLength(ref _currentObjectLinesStack, maxLines);

        List<FlatObject<HorizontalLine>> objectsList = new();
        for (int lineIndex = 0; lineIndex < linesCount; lineIndex++)
        {
            ref LineProcessing currentLine = ref _lines[lineIndex];
            if (currentLine.IsProcessed == false)
            {
                currentLine.IsProcessed = true;
                int currentLineD1 = currentLine.D1;
                int currentLineD2 = currentLine.D2;
                // currentLineOffset becomes the group's minimum row and x its maximum row, while
                // currentLineD1 and currentLineD2 hold its minimum and maximum column.
                int currentLineOffset = currentLine.Offset;
                int x = currentLineOffset; // Начальное значение X-координаты
                int square = currentLineD2 - currentLineD1 + 1; // Площадь строк, входящих в объект
                _currentObjectLineIndices[0] = lineIndex;
                _currentObjectLinesStack[0] = lineIndex;
                int currentObjectLinesStackIndex = 0;
                int currentObjectLinesCounter = 0;

                // Начало обработки объекта
                while (currentObjectLinesStackIndex >= 0)
                {
                    // S T E P 1.  Найдем линии, объединившиеся с текущей линией.
                    int currentLineIndex = _currentObjectLinesStack[currentObjectLinesStackIndex];
                    currentObjectLinesStackIndex--;
                    // Widen the column span by one on each side so that diagonally touching runs
                    // merge.
                    int currentD1 = _lines[currentLineIndex].D1 - 1;
                    int currentD2 = _lines[currentLineIndex].D2 + 1;
                    // Row above the current run; row 0 has none.
                    int matrixLineIndex1 = _lines[currentLineIndex].Offset - 1;
                    if (matrixLineIndex1 >= 0)
                    {
                        ref MatrixLines matrixLine = ref _matrixLines[matrixLineIndex1];
                        Trim(ref matrixLine);
                        int startIndex = matrixLine.StartIndex;
                        int endIndex = matrixLine.EndIndex;
                        int index1 = FindFirstAdjacentLineIndex(startIndex, endIndex, currentD1, currentD2);
                        if (index1 != -1)
                        {
                            // Линия 'index' является смежной - объединяем.
                            _lines[index1].IsProcessed = true;
                            currentObjectLinesStackIndex++;
                            _currentObjectLinesStack[currentObjectLinesStackIndex] = index1;
                            currentObjectLinesCounter++;
                            _currentObjectLineIndices[currentObjectLinesCounter] = index1;
                            square += _lines[index1].Length;
                            int index2 = index1;
                            for (int i = index1 + 1; i <= endIndex; i++)
                            {
                                if (_lines[i].IsProcessed == false)
                                {
                                    if (_lines[i].D1 > currentD2)
                                    {
                                        break;
                                    }

                                    _lines[i].IsProcessed = true;
                                    currentObjectLinesStackIndex++;
                                    _currentObjectLinesStack[currentObjectLinesStackIndex] = i;
                                    currentObjectLinesCounter++;
                                    _currentObjectLineIndices[currentObjectLinesCounter] = i;
                                    square += _lines[i].Length;
                                    index2 = i;
                                }
                            }

                            // Обновим минимальный X объекта
                            if (matrixLineIndex1 < currentLineOffset)
                            {
                                currentLineOffset = matrixLineIndex1;
                            }

                            // Обновим минимальный Y объекта
                            if (_lines[index1].D1 < currentLineD1)
                            {
                                currentLineD1 = _lines[index1].D1;
                            }

                            // Обновим максимальный Y объекта
                            if (_lines[index2].D2 > currentLineD2)
                            {
                                currentLineD2 = _lines[index2].D2;
                            }

                            // Скорректируем границы поиска смежных линий
                            if (index1 == startIndex)
                            {
                                _matrixLines[matrixLineIndex1].StartIndex = index2 + 1;
                            }
                            else if (index2 == endIndex)
                            {
                                _matrixLines[matrixLineIndex1].EndIndex = index1 - 1;
                            }
                        }
                    }

                    // Row below the current run, bounded by matrixHeight.
                    int matrixLineIndex2 = matrixLineIndex1 + 2;
                    if (matrixLineIndex2 < matrixHeight)
                    {
                        MatrixLines matrixLine = _matrixLines[matrixLineIndex2];
                        Trim(ref matrixLine);
                        int startIndex = matrixLine.StartIndex;
                        int endIndex = matrixLine.EndIndex;
                        int index1 = FindFirstAdjacentLineIndex(startIndex, endIndex, currentD1, currentD2);
                        if (index1 != -1)
                        {
                            // Линия index является смежной - объединяем.
                            _lines[index1].IsProcessed = true;
                            currentObjectLinesStackIndex++;
                            currentObjectLinesCounter++;
                            _currentObjectLinesStack[currentObjectLinesStackIndex] = index1;
                            _currentObjectLineIndices[currentObjectLinesCounter] = index1;
                            square += _lines[index1].Length;
                            int index2 = index1;
                            for (int i = index1 + 1; i <= endIndex; i++)
                            {
                                if (_lines[i].IsProcessed == false)
                                {
                                    if (_lines[i].D1 > currentD2)
                                    {
                                        break;
                                    }

                                    _lines[i].IsProcessed = true;
                                    _currentObjectLinesStack[++currentObjectLinesStackIndex] = i;
                                    _currentObjectLineIndices[++currentObjectLinesCounter] = i;
                                    square += _lines[i].Length;
                                    index2 = i;
                                }
                            }

                            // Обновим максимальный X объекта
                            if (matrixLineIndex2 > x)
                            {
                                x = matrixLineIndex2;
                            }

                            // Обновим минимальный Y объекта
                            if (_lines[index1].D1 < currentLineD1)
                            {
                                currentLineD1 = _lines[index1].D1;
                            }

                            // Обновим максимальный Y объекта
                            if (_lines[index2].D2 > currentLineD2)
                            {
                                currentLineD2 = _lines[index2].D2;
                            }

                            // Скорректируем границы поиска смежных линий
                            if (index1 == startIndex)
                            {
                                _matrixLines[matrixLineIndex2].StartIndex = index2 + 1;
                            }
                            else if (index2 == endIndex)
                            {
                                _matrixLines[matrixLineIndex2].EndIndex = index1 - 1;
                            }
                        }
                    }
                }

                // width holds the row span and height the column span, so the checks below compare
                // width with the height limits and height with the width limits.
                int width = x - currentLineOffset + 1;
                int height = currentLineD2 - currentLineD1 + 1;
                if (square < symbolProperties.MinSquare || width < symbolProperties.MinHeight || height < symbolProperties.MinWidth)
                {
                    // Найден фантом, объект размером не более одного пиксела на экране.
                    // Удалим его.
                    for (int i = 0; i <= currentObjectLinesCounter; i++)
                    {
                        // Each run of the group is converted back to a HorizontalLine and passed
                        // to MatrixUtility.EraseHorizontalLine.
                        MatrixUtility.EraseHorizontalLine(matrix, (HorizontalLine)_lines[_currentObjectLineIndices[i]]);
                    }
                }
                else if (square <= symbolProperties.MaxSquare && width <= symbolProperties.MaxHeight && height <= symbolProperties.MaxWidth)
                {
                    HorizontalLine[] objectLines = CopyCurrentObjectHorizontalLines(currentObjectLinesCounter + 1);
                    // The column extent is passed as MinX/MaxX and the row extent as MinY/MaxY,
                    // matching the layout of ProcessV's output.
                    objectsList.Add(new FlatObject<HorizontalLine>(objectLines, square, currentLineD1, currentLineD2, currentLineOffset, x));
                }
            }
        }

        return objectsList;
    }

    /// <summary>
    /// Advances mlines.StartIndex by one when the run at StartIndex is already processed, leaving
    /// EndIndex as it is.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Trim(ref MatrixLines mlines)
    {
        int next = mlines.StartIndex;
        int count = next;
        if (next <= count && _lines[next].IsProcessed)
        {
            next++;

            for (; next <= count; next++)
            {
                if (!_lines[next].IsProcessed)
                {
                    break;
                }
            }

            mlines.StartIndex = next;
        }

        if (count > next && _lines[count].IsProcessed)
        {
            count--;
            for (; count >= next; count--)
            {
                if (!_lines[count].IsProcessed)
                {
                    break;
                }
            }

            mlines.EndIndex = count;
        }
    }

    /// <summary>
    /// Returns the first unprocessed run in the inclusive range whose span meets d1..d2, or -1.
    /// Runs are sorted by D1 and disjoint, so the first unprocessed run ending at or after d1
    /// decides: if it starts after d2, so does every later run. An empty range returns -1 at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private int FindFirstAdjacentLineIndex(
        int firstLineIndex,
        int lastLineIndex,
        int d1,
        int d2)
    {
        for (int i = firstLineIndex; i <= lastLineIndex; i++)
        {
            ref LineProcessing line = ref _lines[i];
            if (line.IsProcessed == false && line.D2 >= d1)
            {
                return line.D1 <= d2 ? i : -1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Builds a new array of the current group's runs from the first linesCount slots of
    /// _currentObjectLineIndices, in the order they joined the group.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private VerticalLine[] CopyCurrentObjectVerticalLines(int linesCount)
    {
        VerticalLine[] res = new VerticalLine[linesCount];
        for (int i = 0; i < res.Length; i++)
        {
            res[i] = (VerticalLine)_lines[_currentObjectLineIndices[i]];
        }

        return res;
    }

    /// <summary>
    /// Same copy for horizontal runs, where each HorizontalLine takes D1 and D2 as its columns and
    /// Offset as its row.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private HorizontalLine[] CopyCurrentObjectHorizontalLines(int linesCount)
    {
        HorizontalLine[] res = new HorizontalLine[linesCount];
        for (int i = 0; i < res.Length; i++)
        {
            res[i] = (HorizontalLine)_lines[_currentObjectLineIndices[i]];
        }

        return res;
    }

    /// <summary>
    /// Replaces a missing or short buffer with a new array without copying; the old contents can be
    /// lost because every caller writes a slot before reading it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void EnsureMinimumLength<T>(ref T[] array, int length)
    {
        if (array == null || array.Length < length)
        {
            array = new T[length];
        }
    }

    /// <summary>
    /// Scans each column top to bottom, stepping by width through row-major data, and records each
    /// maximal run of pixels below threshold as LineProcessing(column, firstRow, lastRow). E.g.
    /// column values 200, 50, 40, 210, 30 with threshold 100 give runs over rows 1..2 and 4..4.
    /// Returns the total run count.
    /// </summary>
    private unsafe int FindVerticalLines(Matrix matrix, int threshold)
    {
        int width = matrix.Width;
        int height = matrix.Height;

        int linesCount = 0;

        fixed (byte* dataPtr = matrix.Data)
        {
            for (int i = 0; i < width; i++)
            {
                bool isActive = false;
                int firstLineIndex = linesCount;
                int inPos = 0, dataIndex = i;

                for (int j = 0; j < height; j++)
                {
                    byte brightness = dataPtr[dataIndex];
                    if (isActive)
                    {
                        if (brightness >= threshold)
                        {
                            isActive = false;
                            _lines[linesCount] = new LineProcessing(i, inPos, j - 1);
                            linesCount++;
                        }
                    }
                    else if (brightness < threshold)
                    {
                        isActive = true;
                        inPos = j;
                    }

                    dataIndex += width;
                }

                // A run still open at the bottom edge ends at row height - 1.
                if (isActive)
                {
                    _lines[linesCount] = new LineProcessing(i, inPos, height - 1);
                    linesCount++;
                }

                // A column's runs have consecutive indices; a column without runs gets EndIndex =
                // StartIndex - 1, an empty range.
                _matrixLines[i] = new MatrixLines(firstLineIndex, linesCount - 1);
            }
        }

        return linesCount;
    }

    /// <summary>
    /// Row version of FindVerticalLines: each row is read left to right from index i * matrixWidth,
    /// and runs are stored as LineProcessing(row, firstColumn, lastColumn).
    /// </summary>
    private unsafe int FindHorizontalLines(Matrix matrix, int threshold)
    {
        int matrixWidth = matrix.Width;
        int matrixHeight = matrix.Height;

        int linesCount = 0;

        fixed (byte* dataPtr = matrix.Data)
        {
            for (int i = 0; i < matrixHeight; i++)
            {
                bool isActive = false;
                int firstLineIndex = linesCount;
                int inPos = 0, dataIndex = i * matrixWidth;

                for (int j = 0; j < matrixWidth; j++)
                {
                    byte brightness = dataPtr[dataIndex];

                    if (isActive)
                    {
                        if (brightness >= threshold)
                        {
                            isActive = false;
                            _lines[linesCount] = new LineProcessing(i, inPos, j - 1);
                            linesCount++;
                        }
                    }
                    else if (brightness < threshold)
                    {
                        isActive = true;
                        inPos = j;
                    }

                    dataIndex += 1;
                }

                if (isActive)
                {
                    _lines[linesCount] = new LineProcessing(i, inPos, matrixWidth - 1);
                    linesCount++;
                }

                _matrixLines[i] = new MatrixLines(firstLineIndex, linesCount - 1);
            }
        }

        return linesCount;
    }

    /// <summary>
    /// Inclusive range of run indices in _lines for one column or row; Count is 0 when EndIndex is
    /// StartIndex - 1.
    /// </summary>
    private struct MatrixLines
    {
        public int StartIndex;

        public int EndIndex;

        public int Count => this.EndIndex - this.StartIndex + 1;

        public MatrixLines(int startIndex, int endIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
        }

        public override string ToString() => $"{StartIndex}..{EndIndex}";
    }

    /// <summary>
    /// One run: Offset is its column in ProcessV or its row in ProcessH, D1..D2 is its inclusive
    /// span along that line, and IsProcessed is the only mutable field.
    /// </summary>
    private struct LineProcessing
    {
        public readonly int Offset;
        public readonly int D1;
        public readonly int D2;
        public bool IsProcessed;

        public int Length => this.D2 - this.D1 + 1;

        public LineProcessing(int offset, int d1, int d2)
        {
            this.Offset = offset;
            this.D1 = d1;
            this.D2 = d2;
            this.IsProcessed = false;
        }

        /// <summary>
        /// The explicit conversions pass Offset, D1 and D2 to the public line types in the order
        /// each constructor takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator VerticalLine(LineProcessing line) => new(line.Offset, line.D1, line.D2);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator HorizontalLine(LineProcessing line) => new(line.D1, line.D2, line.Offset);

        public override string ToString() => $"Offset: {Offset}, D = [{D1},{D2}], isProcessed: {IsProcessed}";
    }
}
