/*
 * Builds a resampling plan and replays it to map every destination pixel either to a constant fill
 * or to a weighted blend of up to four neighbouring source pixels. The plan can be applied to RGB
 * 24bpp, 8bpp grayscale, interleaved NV12 chroma and planar U/V data. A plan is filled in a fixed
 * order: the constructor or Reset, one IncreasePixelCount call per source reference,
 * CommitPixelCounts to carve the shared Position buffer into per-row slices, the matching Add
 * point calls plus AddOutsidePoint, then Seal. Seal turns rows into count snapshots and outside
 * points into runs. Each Transform then walks the shared buffer once, in the slice layout order:
 * top band, inner rows, last row.
 */
using Dalledor.Imaging;
using Dalledor.Primitives;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

namespace Dalledor.IPL;

/// <summary>
/// Представляет план конвертации из одного размера изображения в другой. <br/>
/// Выделяет изображение на 4 зоны: за пределами изображения, изображения, верх изображения и его низ.
/// </summary>
internal sealed class ImageConversionPlan
{
    /// <summary>
    /// Number of fraction bits in the fixed-point weights: every blend is a sum of weight times
    /// byte, shifted right by this amount. For example, four weights of 8192 each (together 1
    /// &lt;&lt; 15) on pixels 10, 20, 30 and 40 give 819200 &gt;&gt; 15 = 25, the plain average.
    /// </summary>
    internal const int ShiftAmount = 15;

    /// <summary>
    /// One Line per source row, indexed by row number; a Line collects the references whose upper
    /// sample row is that row. Entries at or above the current height in a reused, larger array
    /// stay in place and are simply not visited.
    /// </summary>
    private Line[] _lines;
    /// <summary>
    /// Line for the final source row. It is sealed and snapshotted apart from the others because it
    /// has no row beneath it, so its blends use only the upper pair of weights.
    /// </summary>
    private Line _lastLine;
    /// <summary>
    /// Virtual line with Y of -1 for references lying above row 0; only the lower pair of weights
    /// can reach real pixels. It is readonly and cleared with Reset rather than replaced.
    /// </summary>
    private readonly Line _topLine;
    /// <summary>
    /// Snapshots of rows 0 to Height - 2 that hold at least one reference, in row order. The array
    /// can be longer than _linePositionsCount because EnsureMinArraySize keeps a larger array
    /// between plans.
    /// </summary>
    private LinePositions[]? _linePositions;
    /// <summary>
    /// Number of valid entries at the start of _linePositions; the transforms stop there, not at
    /// the array length.
    /// </summary>
    private int _linePositionsCount;
    /// <summary>
    /// Group counts of the top band, or null when it has no references; set by Seal.
    /// </summary>
    private LinePositions? _firstLinePositions;
    /// <summary>
    /// Group counts of the last source row, or null when it has no references; set by Seal.
    /// </summary>
    private LinePositions? _lastLinePositions;
    /// <summary>
    /// Pending list of outside runs while the plan is being built. Seal copies it into _outside and
    /// drops it, and Reset then creates a new one.
    /// </summary>
    private List<HorizontalLine>? _outsideList;
    /// <summary>
    /// Sealed array of outside runs that every transform paints with its own fill value before
    /// blending.
    /// </summary>
    private HorizontalLine[]? _outside;
    private Size _srcImageSize;
    /// <summary>
    /// Run builder that appends to _outsideList. It is null between Seal and the next Reset, so
    /// AddOutsidePoint works only while a plan is being built.
    /// </summary>
    private HorizontalLineBuilder? _outsideBuilder;
    /// <summary>
    /// Single buffer holding every Position of the plan, laid out as the top band followed by rows
    /// 0 upward. It only grows across Reset calls.
    /// </summary>
    private Position[]? _sharedPositionsBuffer;
    /// <summary>
    /// Total of IncreasePixelCount calls since the last Reset; CommitPixelCounts sizes the shared
    /// buffer from it.
    /// </summary>
    private int _sourceImagePixelReferencesCount;

    /// <summary>
    /// Инициализирует план конвертации для размера исходного изображения.
    /// </summary>
    /// <param name="srcImageSize">Размеры исходного изображения.</param>
    public ImageConversionPlan(Size srcImageSize)
    {
        // One Line per source row; a height of zero gives an empty array and no rows.
        _lines = new Line[srcImageSize.Height];
        _srcImageSize = srcImageSize;
        // A capacity of two runs per row is only a starting size; the list grows as more runs
        // arrive.
        _outsideList = new(srcImageSize.Height * 2);
        _outsideBuilder = new(_outsideList);
        for (int i = 0; i < _lines.Length; i++)
        {
            _lines[i] = new Line(i);
        }
        // Uses the last row when there is one. With height 1 this is row 0, and the inner-row
        // range then holds no rows at all.
        _lastLine = _lines.Length == 0 ? null : _lines[_srcImageSize.Height - 1];
        // The top line is shared across Reset calls and never reallocated.
        _topLine = new(-1);
    }

    /// <summary>
    /// Получает размер исходного изображения.
    /// </summary>
    public Size SourceSize 
        => _srcImageSize;

    /// <summary>
    /// Добавляет точку в область за пределами изображения.
    /// </summary>
    /// <param name="x">Положение точки по оси X.</param>
    /// <param name="y">Положение точки по оси Y.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddOutsidePoint(int x, int y)
    {
        // The builder merges points that follow each other along one row into a single run, so
        // long runs come from points arriving row by row with x increasing. Any other order still
        // records every point, just as shorter runs.
        _outsideBuilder!.AddPoint(x, y);
    }

    /// <summary>
    /// Добавляет крайнюю левую точку изображения в верхнюю линию.
    /// </summary>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddTopLeftPoint(ref Position position) 
        => _topLine.AddLeft(ref position);

    /// <summary>
    /// Добавляет точку в верхнюю линию, которая находится внутри изображения (без крайней левой и крайней правой точки верхней линии).
    /// </summary>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddTopPoint(ref Position position) 
        => _topLine.Add(ref position);

    /// <summary>
    /// Добавляет крайнюю правую точку изображения в верхнюю линию.
    /// </summary>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddTopRightPoint(ref Position position) 
        => _topLine.AddRight(ref position);

    /// <summary>
    /// Добавляет крайнюю левую точку изображения в линию.
    /// </summary>
    /// <param name="y">Положение точки по оси Y.</param>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddLeftPoint(int y, ref Position position) 
        => _lines[y].AddLeft(ref position);

    /// <summary>
    /// Добавляет точку в линию, которая находится внутри изображения (без крайней левой и крайней правой точки линии).
    /// </summary>
    /// <param name="y">Положение точки по оси Y.</param>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddPoint(int y, ref Position position) 
        => _lines[y].Add(ref position);

    /// <summary>
    /// Добавляет крайнюю правую точку изображения в линию.
    /// </summary>
    /// <param name="y">Положение точки по оси Y.</param>
    /// <param name="position">Точка для добавления.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddRightPoint(int y, ref Position position) 
        => _lines[y].AddRight(ref position);

    /// <summary>
    /// Закрывает построение плана и фиксирует его.
    /// </summary>
    public void Seal()
    {
        // Pushes out the run still open in the builder before the list is copied; otherwise the
        // final run would be lost.
        _outsideBuilder!.Flush();
        // With the builder gone, later AddOutsidePoint calls fail until Reset builds a new one.
        _outsideBuilder = null;
        // ToArray copies the runs so the list can be discarded; the transforms read only this
        // array.
        _outside = _outsideList?.ToArray();
        _outsideList = null;
        // With zero height no row exists, so all per-row sealing and snapshotting is skipped.
        if (_srcImageSize.Height > 0)
        {
            // Each Seal sorts only the line's own slice of the shared buffer, so lines can be
            // sealed in any order without disturbing one another.
            _topLine.Seal();
            int positionsLinesCount = 0;
            int j;
            // The first pass seals the inner rows and counts those with references, so the
            // snapshot array can be sized before it is filled.
            for (j = 0; j < _srcImageSize.Height - 1; j++)
            {
                Line line = _lines[j];
                line.Seal();
                // Rows with zero references get no snapshot. Their buffer slices are empty, so
                // skipping them keeps the transforms' buffer cursor aligned.
                if (_lines[j].TotalCount > 0)
                {
                    positionsLinesCount++;
                }
            }
            // The last row is sealed on its own because it is snapshotted into _lastLinePositions,
            // not into the inner array.
            _lastLine.Seal();
            // первая линия
            if (_topLine.TotalCount > 0)
            {
                // A Y of -1 marks the band above row 0. The snapshot copies the three group
                // counts, which the transforms consume as left, then inside, then right.
                _firstLinePositions = new(-1, _topLine.LeftCount, _topLine.InsideCount, _topLine.RightCount);
            }
            else
            {
                _firstLinePositions = null;
            }
            // Reset clears the counts and the buffer reference, but the Positions stay in the
            // shared buffer, where the transforms read them.
            _topLine.Reset();
            //коллекция линий
            EnsureMinArraySize(ref _linePositions!, positionsLinesCount);
            _linePositionsCount = positionsLinesCount;
            int i = 0;
            int layerId = 0;
            // The second pass fills snapshots in ascending row order, matching the order in which
            // CommitPixelCounts laid out the slices.
            for (; i < _srcImageSize.Height - 1; i++)
            {
                Line line = _lines[i];
                if (line.TotalCount > 0)
                {
                    // layerId counts only non-empty rows. For references in rows 0, 2 and 3, the
                    // snapshots land at indexes 0, 1 and 2 with Y values 0, 2 and 3.
                    _linePositions[layerId] = new(i, line.LeftCount, line.InsideCount, line.RightCount);
                    layerId++;
                }
                // Every inner row is reset, empty or not, so the Line objects are ready for the
                // next build.
                line.Reset();
            }
            // последняя линия
            if (_lastLine.TotalCount > 0)
            {
                // The last row always has Y equal to Height - 1; the transforms read only that
                // single row for it.
                _lastLinePositions = new(_srcImageSize.Height - 1, _lastLine.LeftCount, _lastLine.InsideCount, _lastLine.RightCount);
            }
            else
            {
                _lastLinePositions = null;
            }
            // The last line is cleared like the others once its counts are captured.
            _lastLine.Reset();
        }
    }

    /// <summary>
    /// Сброс параметров для использования повторного плана конвертации изображения.
    /// </summary>
    /// <param name="srcImageSize">Размеры исходного изображения.</param>
    public void Reset(Size srcImageSize)
    {
        // After Seal the list is always null, so this branch creates a new one. The Clear path
        // runs only when Reset is called again without a Seal in between.
        if (_outsideList == null)
        {
            _outsideList = new(srcImageSize.Height * 2);
        }
        else
        {
            _outsideList.Clear();
        }
        // The same applies to the builder. Reset on an existing builder drops its open run without
        // writing it.
        if (_outsideBuilder == null)
        {
            _outsideBuilder = new(_outsideList);
        }
        else
        {
            _outsideBuilder.Reset();
        }
        _srcImageSize = srcImageSize;
        // The reference total restarts at zero for the next counting pass.
        _sourceImagePixelReferencesCount = 0;
        _topLine.Reset();
        // A false result means a new array of null entries was allocated, so every slot needs a
        // fresh Line. When the old array is kept, its Line objects, whose Y equals their index,
        // are reused. For example, going from height 480 to 360 keeps the array, while going to
        // 720 replaces it.
        if (EnsureMinArraySize(ref _lines!, srcImageSize.Height) == false)
        {
            for (int i = 0; i < _lines.Length; i++)
            {
                _lines[i] = new Line(i);
            }
        }
        // Uses the new height. The array may be kept from a larger size, so a zero height is
        // checked directly rather than through the array length.
        _lastLine = _srcImageSize.Height == 0 ? null : _lines[_srcImageSize.Height - 1];
    }

    /// <summary>
    /// Увеличивает счетчик точек верхней линии на одну точку.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void IncreasePixelCountInTopLine()
    {
        // Counting pass for the top band. Each call reserves one slot in the shared buffer and
        // must be matched by one AddTop point call after CommitPixelCounts.
        _topLine.IncreaseTotal();
        ++_sourceImagePixelReferencesCount;
    }

    /// <summary>
    /// Увеличивает счетчик точек указанной линии на одну точку.
    /// </summary>
    /// <param name="y">Положение точки по оси Y.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void IncreasePixelCountInLine(int y)
    {
        // Counting pass for row y. Each call reserves one slot in that row's slice and must be
        // matched by one Add call for the same row.
        _lines[y].IncreaseTotal();
        ++_sourceImagePixelReferencesCount;
    }

    /// <summary>
    /// Добавляет строго весь план конвертации в общий буфер.
    /// </summary>
    public void CommitPixelCounts()
    {
        // Grows the buffer only if the total exceeds its length; a larger buffer from an earlier
        // plan is reused as is.
        EnsureMinArraySize(ref _sharedPositionsBuffer, _sourceImagePixelReferencesCount);
        // The top band's slice starts at 0 and the rows follow, in the same order the transforms
        // walk them.
        _topLine.SetBuffer(_sharedPositionsBuffer!, 0);
        // The running offset starts after the top band's slice.
        int sharedOffset = _topLine.TotalCount;
        // Each row's slice starts where the previous one ended. With totals of 3 for the top band
        // and 5, 0 and 4 for rows 0 to 2, the slices start at 0, 3, 8 and 8; the empty row 1 gets
        // a zero-length slice.
        for (int i = 0; i < _srcImageSize.Height; i++)
        {
            _lines[i].SetBuffer(_sharedPositionsBuffer!, sharedOffset);
            sharedOffset += _lines[i].TotalCount;
        }
    }

    /// <summary>
    /// Конвертирует изображение в RGB с использованием плана конвертации.
    /// </summary>
    /// <param name="src">Исходное изображение.</param>
    /// <param name="dst">Конвертированное изображение.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void Transform24bppRGB(ImageDataSlice src, ImageDataSlice dst)
        => Transform24bppRGB((byte*)src.Pointer, src.Stride, (byte*)dst.Pointer, dst.Stride);

    /// <summary>
    /// Конвертирует изображение в RGB с использованием плана конвертации.
    /// </summary>
    /// <param name="srcScan0">Адрес исходного изображения.</param>
    /// <param name="srcStride">Длина скана исходного изображения.</param>
    /// <param name="dstScan0">Адрес целевого изображения.</param>
    /// <param name="dstStride">Длина скана целевого изображения.</param>
    public unsafe void Transform24bppRGB(byte* srcScan0, int srcStride, byte* dstScan0, int dstStride)
    {
        //внешние зоны
        fixed (HorizontalLine* outside = _outside)
        {
            // Outside runs are painted first; the blends that follow write only the pixels listed
            // in the Position entries.
            HorizontalLine* p1 = outside, e1 = outside + _outside.Length;
            for (; p1 != e1; ++p1)
            {
                // Run Offset and Length are in pixels and are scaled by 3 bytes here. A run at Y
                // 2, Offset 4 and Length 2 with a stride of 30 covers bytes 72 to 77.
                int dstRowIndex = p1->Y * dstStride + p1->Offset * 3, end = dstRowIndex + p1->Length * 3;
                for (; dstRowIndex < end; dstRowIndex += 3)
                {
                    // Outside pixels become zero in all three channels.
                    dstScan0[dstRowIndex + 0] = 0;
                    dstScan0[dstRowIndex + 1] = 0;
                    dstScan0[dstRowIndex + 2] = 0;
                }
            }
        }
        // Pinning the shared buffer lets one pointer walk all slices in layout order; each group
        // below advances it by exactly its count.
        fixed (Position* bufferStart = _sharedPositionsBuffer)
        {
            Position
                *bufferPosition = bufferStart;
            // Top band: only the lower two weights, SLB and SRB, meet row 0. The upper two fall
            // outside the image and add nothing, as if those samples were 0.
            if (_firstLinePositions.HasValue)
            {
                LinePositions linePositions = _firstLinePositions.Value;
                int leftCount;
                // Every left-group entry takes source pixel (0, 0) through SRB, so its three bytes
                // are read once. With SRB 16384 and a first byte of 200, the result is 3276800 >>
                // 15 = 100.
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    // The do-while form is safe only because the count was checked to be positive;
                    // the loop stops when the cursor reaches end.
                    Position* end = bufferPosition + leftCount;
                    byte 
                        v11 = srcScan0[0],
                        v12 = srcScan0[1],
                        v13 = srcScan0[2];
                    do
                    {
                        int RL, GL, BL;
                        RL = bufferPosition->SRB * v11;
                        GL = bufferPosition->SRB * v12;
                        BL = bufferPosition->SRB * v13;
                        // TargetX is added to the row start without scaling, so Position entries
                        // must hold a byte offset for this format, unlike the outside runs, which
                        // are scaled here.
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        // The byte cast keeps the low eight bits, so results stay in 0 to 255 only
                        // while an entry's weights sum to at most 1 << 15.
                        dstScan0[dstRowOffset + 0] = (byte)(RL >> ShiftAmount);
                        dstScan0[dstRowOffset + 1] = (byte)(GL >> ShiftAmount);
                        dstScan0[dstRowOffset + 2] = (byte)(BL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                // Inside entries of the top band blend two neighbouring pixels of row 0.
                // SourceOffset is the byte offset of the left pixel, and +3 reaches the right one.
                Position* leftInsideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != leftInsideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, RL, RR, GL, GR, BL, BR;
                    //left
                    RL = bufferPosition->SLB * srcScan0[pixelOffset + 0];
                    GL = bufferPosition->SLB * srcScan0[pixelOffset + 1];
                    BL = bufferPosition->SLB * srcScan0[pixelOffset + 2];
                    //right
                    RR = bufferPosition->SRB * srcScan0[pixelOffset + 3];
                    GR = bufferPosition->SRB * srcScan0[pixelOffset + 4];
                    BR = bufferPosition->SRB * srcScan0[pixelOffset + 5];
                    int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                    dstScan0[dstRowOffset + 0] = (byte)((RL + RR) >> ShiftAmount);
                    dstScan0[dstRowOffset + 1] = (byte)((GL + GR) >> ShiftAmount);
                    dstScan0[dstRowOffset + 2] = (byte)((BL + BR) >> ShiftAmount);
                }
                int rightCount;
                // Right-group entries reuse the source pixel named by the first right entry's
                // SourceOffset, read once and weighted with SLB.
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    int offset = bufferPosition->SourceOffset;
                    byte 
                        v11 = srcScan0[offset],
                        v12 = srcScan0[offset + 1],
                        v13 = srcScan0[offset + 2];
                    do
                    {
                        int RR, GR, BR;
                        RR = bufferPosition->SLB * v11;
                        GR = bufferPosition->SLB * v12;
                        BR = bufferPosition->SLB * v13;
                        offset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScan0[offset + 0] = (byte)(RR >> ShiftAmount);
                        dstScan0[offset + 1] = (byte)(GR >> ShiftAmount);
                        dstScan0[offset + 2] = (byte)(BR >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
            // Inner rows: Y runs from 0 to Height - 2, so row Y + 1 always exists for the lower
            // pair of weights.
            fixed (LinePositions* linesStart = _linePositions)
            {
                LinePositions* linesPosition = linesStart, linesPositionEnd = linesStart + _linePositionsCount;
                for (; linesPosition != linesPositionEnd; ++linesPosition)
                {
                    // linePointer0 is row Y and linePointer1 is the row below, both starting at
                    // column 0.
                    byte* linePointer0 = srcScan0 + srcStride * linesPosition->Y;
                    byte* linePointer1 = linePointer0 + srcStride;
                    int leftCount;
                    // Left edge: pixel 0 of both rows, with SRT on the upper row and SRB on the
                    // lower. SLT and SLB fall left of the image and add nothing.
                    if ((leftCount = linesPosition->LeftCount) > 0)
                    {
                        Position* end = bufferPosition + leftCount;
                        byte
                            v11 = linePointer0[0],
                            v12 = linePointer0[1],
                            v13 = linePointer0[2],
                            v21 = linePointer1[0],
                            v22 = linePointer1[1],
                            v23 = linePointer1[2];
                        do
                        {
                            // RL and RR are the upper and lower contributions to the first byte;
                            // they are summed before the shift, and the G and B pairs work the
                            // same way.
                            int
                                RL = bufferPosition->SRT * v11, 
                                RR = bufferPosition->SRB * v21,
                                GL = bufferPosition->SRT * v12,
                                GR = bufferPosition->SRB * v22,
                                BL = bufferPosition->SRT * v13,
                                BR = bufferPosition->SRB * v23;
                            int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                            dstScan0[dstRowOffset + 0] = (byte)((RL + RR) >> ShiftAmount);
                            dstScan0[dstRowOffset + 1] = (byte)((GL + GR) >> ShiftAmount);
                            dstScan0[dstRowOffset + 2] = (byte)((BL + BR) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                    // Inside entries get the full bilinear blend. pixelOffset is the byte offset
                    // of the left pixel in both rows, and +3 is the right pixel.
                    Position* insideEnd = bufferPosition + linesPosition->InsideCount;
                    for (; bufferPosition != insideEnd; ++bufferPosition)
                    {
                        int pixelOffset = bufferPosition->SourceOffset;
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        //center
                        dstScan0[dstRowOffset + 0] = (byte)
                            (
                                (
                                bufferPosition->SLT * linePointer0[pixelOffset + 0] + bufferPosition->SRT * linePointer0[pixelOffset + 3] +
                                bufferPosition->SLB * linePointer1[pixelOffset + 0] + bufferPosition->SRB * linePointer1[pixelOffset + 3]
                                ) >> ShiftAmount
                            );
                        dstScan0[dstRowOffset + 1] = (byte)
                            (
                                (
                                bufferPosition->SLT * linePointer0[pixelOffset + 1] + bufferPosition->SRT * linePointer0[pixelOffset + 4] +
                                bufferPosition->SLB * linePointer1[pixelOffset + 1] + bufferPosition->SRB * linePointer1[pixelOffset + 4]
                                ) >> ShiftAmount
                            );
                        dstScan0[dstRowOffset + 2] = (byte)
                            (
                                (
                                bufferPosition->SLT * linePointer0[pixelOffset + 2] + bufferPosition->SRT * linePointer0[pixelOffset + 5] +
                                bufferPosition->SLB * linePointer1[pixelOffset + 2] + bufferPosition->SRB * linePointer1[pixelOffset + 5]
                                ) >> ShiftAmount
                            );
                    }
                    int rightCount;
                    // Right edge: the pixel at the first right entry's SourceOffset in both rows,
                    // weighted by SLT and SLB; SRT and SRB fall past the edge.
                    if ((rightCount = linesPosition->RightCount) > 0)
                    {
                        Position* end = bufferPosition + rightCount;
                        int offset = bufferPosition->SourceOffset;
                        byte
                            v11 = linePointer0[offset + 0],
                            v12 = linePointer0[offset + 1],
                            v13 = linePointer0[offset + 2],
                            v21 = linePointer1[offset + 0],
                            v22 = linePointer1[offset + 1],
                            v23 = linePointer1[offset + 2];
                        do
                        {
                            int
                                RL = bufferPosition->SLT * v11, 
                                RR = bufferPosition->SLB * v21,
                                GL = bufferPosition->SLT * v12, 
                                GR = bufferPosition->SLB * v22,
                                BL = bufferPosition->SLT * v13, 
                                BR = bufferPosition->SLB * v23;
                            offset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                            dstScan0[offset + 0] = (byte)((RL + RR) >> ShiftAmount);
                            dstScan0[offset + 1] = (byte)((GL + GR) >> ShiftAmount);
                            dstScan0[offset + 2] = (byte)((BL + BR) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                }
            }
            // Last row: only SLT and SRT meet real pixels. The lower pair would lie below the
            // image and is dropped.
            if (_lastLinePositions.HasValue)
            {
                LinePositions linePositions = _lastLinePositions.Value;
                // Y is Height - 1 here, and no second row pointer is taken.
                byte* linePointer0 = srcScan0 + srcStride * linePositions.Y;
                int leftCount;
                // The left group uses pixel 0 of the last row, weighted with SRT.
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    byte
                        v11 = linePointer0[0],
                        v12 = linePointer0[1],
                        v13 = linePointer0[2];
                    do
                    {
                        int RR, GR, BR;
                        RR = bufferPosition->SRT * v11; 
                        GR = bufferPosition->SRT * v12; 
                        BR = bufferPosition->SRT * v13;
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScan0[dstRowOffset + 0] = (byte)(RR >> ShiftAmount);
                        dstScan0[dstRowOffset + 1] = (byte)(GR >> ShiftAmount);
                        dstScan0[dstRowOffset + 2] = (byte)(BR >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                // Inside entries blend two neighbouring pixels of the last row with SLT and SRT.
                Position* insideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != insideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, RL, RR, GL, GR, BL, BR;
                    //left
                    RL = bufferPosition->SLT * linePointer0[pixelOffset + 0];
                    GL = bufferPosition->SLT * linePointer0[pixelOffset + 1];
                    BL = bufferPosition->SLT * linePointer0[pixelOffset + 2];
                    //right
                    RR = bufferPosition->SRT * linePointer0[pixelOffset + 3];
                    GR = bufferPosition->SRT * linePointer0[pixelOffset + 4];
                    BR = bufferPosition->SRT * linePointer0[pixelOffset + 5];
                    int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                    dstScan0[dstRowOffset + 0] = (byte)((RL + RR) >> ShiftAmount);
                    dstScan0[dstRowOffset + 1] = (byte)((GL + GR) >> ShiftAmount);
                    dstScan0[dstRowOffset + 2] = (byte)((BL + BR) >> ShiftAmount);
                }
                int rightCount;
                // The right group uses the pixel at the first right entry's SourceOffset, weighted
                // with SLT.
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    int offset = bufferPosition->SourceOffset;
                    byte 
                        v11 = linePointer0[offset + 0], 
                        v12 = linePointer0[offset + 1],
                        v13 = linePointer0[offset + 2];
                    do
                    {
                        int RL, GL, BL;
                        RL = bufferPosition->SLT * v11; 
                        GL = bufferPosition->SLT * v12; 
                        BL = bufferPosition->SLT * v13;
                        offset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScan0[offset + 0] = (byte)(RL >> ShiftAmount);
                        dstScan0[offset + 1] = (byte)(GL >> ShiftAmount);
                        dstScan0[offset + 2] = (byte)(BL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
        }
    }

    /// <summary>
    /// Конвертирует изображение в Grayscale (8bpp) с использованием плана конвертации.
    /// </summary>
    /// <param name="src">Исходное изображение.</param>
    /// <param name="dst">Конвертированное изображение.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void Transform8bpp(ImageDataSlice src, ImageDataSlice dst)
        => Transform8bpp((byte*)src.Pointer, src.Stride, (byte*)dst.Pointer, dst.Stride);

    /// <summary>
    /// Конвертирует изображение в Grayscale (8bpp) с использованием плана конвертации.
    /// </summary>
    /// <param name="srcScan0">Адрес исходного изображения.</param>
    /// <param name="srcStride">Длина скана исходного изображения.</param>
    /// <param name="dstScan0">Адрес целевого изображения.</param>
    /// <param name="dstStride">Длина скана целевого изображения.</param>
    public unsafe void Transform8bpp(byte* srcScan0, int srcStride, byte* dstScan0, int dstStride)
    {
        //внешние зоны
        fixed (HorizontalLine* outside = _outside)
        {
            // Follows the same traversal as the RGB transform with one byte per pixel; outside
            // pixels are set to 0.
            HorizontalLine* p1 = outside, e1 = outside + _outside.Length;
            for (; p1 != e1; ++p1)
            {
                // Runs need no scaling at one byte per pixel.
                int dstRowIndex = p1->Y * dstStride + p1->Offset, end = dstRowIndex + p1->Length;

                for (; dstRowIndex < end; dstRowIndex++) dstScan0[dstRowIndex] = 0;
            }
        }

        // In this format SourceOffset + 1 is the right neighbour and TargetX is added unscaled, so
        // every offset in the plan must count single bytes.
        fixed (Position* bufferStart = _sharedPositionsBuffer)
        {
            Position
                *bufferPosition = bufferStart;
            if (_firstLinePositions.HasValue)
            {
                LinePositions linePositions = _firstLinePositions.Value;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    // The top-left group weights pixel (0, 0) with SRB only.
                    byte v1 = srcScan0[0];
                    do
                    {
                        int LR;
                        LR = bufferPosition->SRB * v1;
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(LR >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* leftInsideEnd = bufferPosition + linePositions.InsideCount;
                // Top band inside: SourceOffset and SourceOffset + 1 are neighbouring pixels of
                // row 0, weighted by SLB and SRB.
                for (; bufferPosition != leftInsideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, LL, LR;
                    //left
                    LL = bufferPosition->SLB * srcScan0[pixelOffset + 0];
                    //right
                    LR = bufferPosition->SRB * srcScan0[pixelOffset + 1];
                    dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LL + LR) >> ShiftAmount);
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // Top right uses the last pixel of row 0, column Width - 1, instead of an
                    // offset taken from the Position entry as the RGB transform does.
                    byte v1 = srcScan0[_srcImageSize.Width - 1];
                    do
                    {
                        int LR;
                        LR = bufferPosition->SLB * v1;
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(LR >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
            // Inner rows are visited only through their snapshots, so empty rows cost nothing
            // here.
            fixed (LinePositions* linesStart = _linePositions)
            {
                LinePositions* linesPosition = linesStart, linesPositionEnd = linesStart + _linePositionsCount;
                for (; linesPosition != linesPositionEnd; ++linesPosition)
                {
                    // Row pointers for Y and Y + 1; Y never exceeds Height - 2 in this array.
                    byte* linePointer0 = srcScan0 + srcStride * linesPosition->Y;
                    byte* linePointer1 = linePointer0 + srcStride;
                    int leftCount;
                    if ((leftCount = linesPosition->LeftCount) > 0)
                    {
                        Position* end = bufferPosition + leftCount;
                        // Column 0 of both rows is read once for the left group and weighted by
                        // SRT and SRB.
                        byte
                            v0 = linePointer0[0],
                            v1 = linePointer1[0];
                        do
                        {
                            int LT, LB;
                            LT = bufferPosition->SRT * v0;
                            LB = bufferPosition->SRB * v1;
                            dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LT + LB) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                    // Rounds the inside count down to a multiple of 16 for the unrolled loop. With
                    // 37 entries, 32 go through two unrolled passes and 5 through the tail loop.
                    int insideCountRound = (linesPosition->InsideCount / 16) * 16;
                    Position* insideRoundEnd = bufferPosition + insideCountRound, insideEnd = bufferPosition + linesPosition->InsideCount;

                    // The cursor moves 16 at a time and the rounded span is a multiple of 16, so
                    // it lands exactly on insideRoundEnd and the != test ends the loop.
                    for (; bufferPosition != insideRoundEnd; bufferPosition += 16)
                    {
                        // Each statement is one full bilinear blend for entry k of this block of
                        // 16; bufferPosition-> refers to the same entry as bufferPosition[0].
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(
                                (bufferPosition[0].SLT * linePointer0[bufferPosition[0].SourceOffset] + bufferPosition[0].SRT * linePointer0[bufferPosition[0].SourceOffset + 1] + bufferPosition[0].SLB * linePointer1[bufferPosition[0].SourceOffset] + bufferPosition[0].SRB * linePointer1[bufferPosition[0].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[1].TargetX + bufferPosition[1].TargetY * dstStride] = (byte)(
                                (bufferPosition[1].SLT * linePointer0[bufferPosition[1].SourceOffset] + bufferPosition[1].SRT * linePointer0[bufferPosition[1].SourceOffset + 1] + bufferPosition[1].SLB * linePointer1[bufferPosition[1].SourceOffset] + bufferPosition[1].SRB * linePointer1[bufferPosition[1].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[2].TargetX + bufferPosition[2].TargetY * dstStride] = (byte)(
                                (bufferPosition[2].SLT * linePointer0[bufferPosition[2].SourceOffset] + bufferPosition[2].SRT * linePointer0[bufferPosition[2].SourceOffset + 1] + bufferPosition[2].SLB * linePointer1[bufferPosition[2].SourceOffset] + bufferPosition[2].SRB * linePointer1[bufferPosition[2].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[3].TargetX + bufferPosition[3].TargetY * dstStride] = (byte)(
                                (bufferPosition[3].SLT * linePointer0[bufferPosition[3].SourceOffset] + bufferPosition[3].SRT * linePointer0[bufferPosition[3].SourceOffset + 1] + bufferPosition[3].SLB * linePointer1[bufferPosition[3].SourceOffset] + bufferPosition[3].SRB * linePointer1[bufferPosition[3].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[4].TargetX + bufferPosition[4].TargetY * dstStride] = (byte)(
                                (bufferPosition[4].SLT * linePointer0[bufferPosition[4].SourceOffset] + bufferPosition[4].SRT * linePointer0[bufferPosition[4].SourceOffset + 1] + bufferPosition[4].SLB * linePointer1[bufferPosition[4].SourceOffset] + bufferPosition[4].SRB * linePointer1[bufferPosition[4].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[5].TargetX + bufferPosition[5].TargetY * dstStride] = (byte)(
                                (bufferPosition[5].SLT * linePointer0[bufferPosition[5].SourceOffset] + bufferPosition[5].SRT * linePointer0[bufferPosition[5].SourceOffset + 1] + bufferPosition[5].SLB * linePointer1[bufferPosition[5].SourceOffset] + bufferPosition[5].SRB * linePointer1[bufferPosition[5].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[6].TargetX + bufferPosition[6].TargetY * dstStride] = (byte)(
                                (bufferPosition[6].SLT * linePointer0[bufferPosition[6].SourceOffset] + bufferPosition[6].SRT * linePointer0[bufferPosition[6].SourceOffset + 1] + bufferPosition[6].SLB * linePointer1[bufferPosition[6].SourceOffset] + bufferPosition[6].SRB * linePointer1[bufferPosition[6].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[7].TargetX + bufferPosition[7].TargetY * dstStride] = (byte)(
                                (bufferPosition[7].SLT * linePointer0[bufferPosition[7].SourceOffset] + bufferPosition[7].SRT * linePointer0[bufferPosition[7].SourceOffset + 1] + bufferPosition[7].SLB * linePointer1[bufferPosition[7].SourceOffset] + bufferPosition[7].SRB * linePointer1[bufferPosition[7].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[8].TargetX + bufferPosition[8].TargetY * dstStride] = (byte)(
                                (bufferPosition[8].SLT * linePointer0[bufferPosition[8].SourceOffset] + bufferPosition[8].SRT * linePointer0[bufferPosition[8].SourceOffset + 1] + bufferPosition[8].SLB * linePointer1[bufferPosition[8].SourceOffset] + bufferPosition[8].SRB * linePointer1[bufferPosition[8].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[9].TargetX + bufferPosition[9].TargetY * dstStride] = (byte)(
                                (bufferPosition[9].SLT * linePointer0[bufferPosition[9].SourceOffset] + bufferPosition[9].SRT * linePointer0[bufferPosition[9].SourceOffset + 1] + bufferPosition[9].SLB * linePointer1[bufferPosition[9].SourceOffset] + bufferPosition[9].SRB * linePointer1[bufferPosition[9].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[10].TargetX + bufferPosition[10].TargetY * dstStride] = (byte)(
                                (bufferPosition[10].SLT * linePointer0[bufferPosition[10].SourceOffset] + bufferPosition[10].SRT * linePointer0[bufferPosition[10].SourceOffset + 1] + bufferPosition[10].SLB * linePointer1[bufferPosition[10].SourceOffset] + bufferPosition[10].SRB * linePointer1[bufferPosition[10].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[11].TargetX + bufferPosition[11].TargetY * dstStride] = (byte)(
                                (bufferPosition[11].SLT * linePointer0[bufferPosition[11].SourceOffset] + bufferPosition[11].SRT * linePointer0[bufferPosition[11].SourceOffset + 1] + bufferPosition[11].SLB * linePointer1[bufferPosition[11].SourceOffset] + bufferPosition[11].SRB * linePointer1[bufferPosition[11].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[12].TargetX + bufferPosition[12].TargetY * dstStride] = (byte)(
                                (bufferPosition[12].SLT * linePointer0[bufferPosition[12].SourceOffset] + bufferPosition[12].SRT * linePointer0[bufferPosition[12].SourceOffset + 1] + bufferPosition[12].SLB * linePointer1[bufferPosition[12].SourceOffset] + bufferPosition[12].SRB * linePointer1[bufferPosition[12].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[13].TargetX + bufferPosition[13].TargetY * dstStride] = (byte)(
                                (bufferPosition[13].SLT * linePointer0[bufferPosition[13].SourceOffset] + bufferPosition[13].SRT * linePointer0[bufferPosition[13].SourceOffset + 1] + bufferPosition[13].SLB * linePointer1[bufferPosition[13].SourceOffset] + bufferPosition[13].SRB * linePointer1[bufferPosition[13].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[14].TargetX + bufferPosition[14].TargetY * dstStride] = (byte)(
                                (bufferPosition[14].SLT * linePointer0[bufferPosition[14].SourceOffset] + bufferPosition[14].SRT * linePointer0[bufferPosition[14].SourceOffset + 1] + bufferPosition[14].SLB * linePointer1[bufferPosition[14].SourceOffset] + bufferPosition[14].SRB * linePointer1[bufferPosition[14].SourceOffset + 1]) >> ShiftAmount);
                        dstScan0[bufferPosition[15].TargetX + bufferPosition[15].TargetY * dstStride] = (byte)(
                                (bufferPosition[15].SLT * linePointer0[bufferPosition[15].SourceOffset] + bufferPosition[15].SRT * linePointer0[bufferPosition[15].SourceOffset + 1] + bufferPosition[15].SLB * linePointer1[bufferPosition[15].SourceOffset] + bufferPosition[15].SRB * linePointer1[bufferPosition[15].SourceOffset + 1]) >> ShiftAmount);
                    }
                    // The tail loop handles the remaining 0 to 15 inside entries with the same
                    // formula.
                    for (; bufferPosition != insideEnd; ++bufferPosition)
                    {
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)
                                (
                                    (
                                    bufferPosition->SLT * linePointer0[bufferPosition->SourceOffset] + bufferPosition->SRT * linePointer0[bufferPosition->SourceOffset + 1] + bufferPosition->SLB * linePointer1[bufferPosition->SourceOffset] + bufferPosition->SRB * linePointer1[bufferPosition->SourceOffset + 1]
                                    ) >> ShiftAmount
                                );
                    }

                    int rightCount;
                    if ((rightCount = linesPosition->RightCount) > 0)
                    {
                        Position* end = bufferPosition + rightCount;
                        // The right group reads column Width - 1 of both rows once, weighted by
                        // SLT and SLB.
                        byte
                            v0 = linePointer0[_srcImageSize.Width - 1], 
                            v1 = linePointer1[_srcImageSize.Width - 1];
                        do
                        {
                            int LT, LB;
                            LT = bufferPosition->SLT * v0; 
                            LB = bufferPosition->SLB * v1;
                            dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LT + LB) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                }
            }
            // Last row: only the upper pair of weights applies, against row Height - 1.
            if (_lastLinePositions.HasValue)
            {
                LinePositions linePositions = _lastLinePositions.Value;
                byte* linePointer0 = srcScan0 + srcStride * linePositions.Y;

                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    // Column 0 of the last row, weighted with SRT.
                    byte v0 = linePointer0[0];
                    do
                    {
                        int LT;
                        LT = bufferPosition->SRT * v0;
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(LT >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* insideEnd = bufferPosition + linePositions.InsideCount;
                // Inside entries use SLT and SRT on two neighbouring bytes of the last row.
                for (; bufferPosition != insideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, LR, LL;
                    //left
                    LL = bufferPosition->SLT * linePointer0[pixelOffset + 0];
                    //right
                    LR = bufferPosition->SRT * linePointer0[pixelOffset + 1];
                    dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LL + LR) >> ShiftAmount);
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // Column Width - 1 of the last row, weighted with SLT.
                    byte v0 = linePointer0[_srcImageSize.Width - 1];
                    do
                    {
                        int LL;
                        LL = bufferPosition->SLT * v0;
                        dstScan0[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(LL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
        }
    }


    /// <summary>
    /// Конвертирует изображение NV12 UV в NV12 UV изображение с использованием карты конвертации.
    /// </summary>
    /// <param name="srcUV">Исходное изображение.</param>
    /// <param name="dstUV">Конвертированное изображение.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void Transform8bppNV(ImageDataSlice srcUV, ImageDataSlice dstUV)
        => Transform8bppNV((byte*)srcUV.Pointer, srcUV.Stride, (byte*)dstUV.Pointer, dstUV.Stride);

    /// <summary>
    /// Applies the plan to interleaved chroma, where each sample is a U byte followed by a V byte
    /// and _srcImageSize.Width counts these pairs. Weights that fall outside the source are
    /// multiplied by 127 rather than dropped, so edge pixels blend toward that value, unlike the
    /// RGB and grayscale transforms, where they count as 0.
    /// </summary>
    private unsafe void Transform8bppNV(byte* srcScanUV, int srcStride, byte* dstScanUV, int dstStride)
    {
        // внешняя зона
        fixed (HorizontalLine* outside = _outside)
        {
            // Outside runs are in pixels and are scaled by the 2-byte pair size.
            HorizontalLine* p1 = outside, e1 = outside + _outside.Length;
            for (; p1 != e1; ++p1)
            {
                int dstRowIndex = p1->Y * dstStride + p1->Offset * 2, end = dstRowIndex + p1->Length * 2;
                for (; dstRowIndex < end; dstRowIndex += 2)
                {
                    // Both bytes of each outside pair are set to 127.
                    dstScanUV[dstRowIndex + 0] = 127;
                    dstScanUV[dstRowIndex + 1] = 127;
                }
            }
        }
        // внутренняя зона
        fixed (Position* bufferStart = _sharedPositionsBuffer)
        {
            Position
                *bufferPosition = bufferStart;
            if (_firstLinePositions.HasValue)
            {
                LinePositions linePositions = _firstLinePositions.Value;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    // Pair 0 of row 0: v11 is its U byte and v12 its V byte.
                    byte v11 = srcScanUV[0], v12 = srcScanUV[1];
                    do
                    {
                        int UL, VL;
                        // The three weights outside the image take 127. With all four weights at
                        // 8192 and U at 255: 127 times 24576 plus 8192 times 255 is 5210112, which
                        // shifts to 159.
                        UL = 127 * (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) + bufferPosition->SRB * v11;
                        VL = 127 * (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) + bufferPosition->SRB * v12;
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScanUV[dstRowOffset + 0] = (byte)(UL >> ShiftAmount);
                        dstScanUV[dstRowOffset + 1] = (byte)(VL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* leftInsideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != leftInsideEnd; ++bufferPosition)
                {
                    // Top band inside: the upper pair of weights lies above the image and takes
                    // 127. SourceOffset is the byte offset of the left U/V pair in row 0, and +2
                    // is the next pair.
                    int pixelOffset = bufferPosition->SourceOffset, UL, UR, VL, VR;
                    //left
                    UL = (bufferPosition->SLT + bufferPosition->SRT) * 127;
                    VL = (bufferPosition->SLT + bufferPosition->SRT) * 127;
                    //right
                    UR = bufferPosition->SLB * srcScanUV[pixelOffset + 0];
                    VR = bufferPosition->SLB * srcScanUV[pixelOffset + 1];
                    int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                    dstScanUV[dstRowOffset + 0] = 
                        (byte)
                        (
                            (
                                UL + UR + 
                                (bufferPosition->SRB * srcScanUV[pixelOffset + 2])
                            ) >> ShiftAmount
                        );
                    dstScanUV[dstRowOffset + 1] =
                        (byte)
                        (
                            (
                                VL + VR +
                                (bufferPosition->SRB * srcScanUV[pixelOffset + 3])
                            ) >> ShiftAmount
                        );
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // Byte offset of the last pair in a row. For a Width of 320 this is 638, with
                    // U at 638 and V at 639.
                    int offset = _srcImageSize.Width * 2 - 2;
                    byte
                        v11 = srcScanUV[offset],
                        v12 = srcScanUV[offset + 1];
                    do
                    {
                        int UL, VL;
                        // Only SLB reaches that pair; SLT, SRT and SRB take 127.
                        UL = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLB * v11;
                        VL = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLB * v12;
                        offset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScanUV[offset + 0] = (byte)(UL >> ShiftAmount);
                        dstScanUV[offset + 1] = (byte)(VL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
            fixed (LinePositions* linesStart = _linePositions)
            {
                LinePositions* linesPosition = linesStart, linesPositionEnd = linesStart + _linePositionsCount;
                for (; linesPosition != linesPositionEnd; ++linesPosition)
                {
                    // Only one row pointer is kept; the row below is reached by adding srcStride
                    // to each index.
                    byte* linePointer0 = srcScanUV + srcStride * linesPosition->Y;
                    int leftCount;
                    if ((leftCount = linesPosition->LeftCount) > 0)
                    {
                        Position* end = bufferPosition + leftCount;
                        // v11 and v12 are the U bytes of pair 0 in this row and the next; v21 and
                        // v22 are the matching V bytes.
                        byte
                            v11 = linePointer0[0], v12 = linePointer0[srcStride],
                            v21 = linePointer0[1], v22 = linePointer0[srcStride + 1];
                        do
                        {
                            int UL, UR, VL, VR;
                            // The left weights SLT and SLB fall left of the image and take 127.
                            UL = (bufferPosition->SLT + bufferPosition->SLB) * 127;
                            UR = bufferPosition->SRT * v11 + bufferPosition->SRB * v12;
                            VL = (bufferPosition->SLT + bufferPosition->SLB) * 127;
                            VR = bufferPosition->SRT * v21 + bufferPosition->SRB * v22;
                            int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                            dstScanUV[dstRowOffset + 0] = (byte)((UL + UR) >> ShiftAmount);
                            dstScanUV[dstRowOffset + 1] = (byte)((VL + VR) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                    Position* insideEnd = bufferPosition + linesPosition->InsideCount;
                    for (; bufferPosition != insideEnd; ++bufferPosition)
                    {
                        // Inside entries read U at +0 and +2 and V at +1 and +3, in this row and,
                        // through srcStride, in the next.
                        int pixelOffset = bufferPosition->SourceOffset;
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScanUV[dstRowOffset + 0] =
                            (byte)
                            (
                                (
                                bufferPosition->SLT * linePointer0[pixelOffset + 0] + bufferPosition->SRT * linePointer0[pixelOffset + 2] +
                                bufferPosition->SLB * linePointer0[pixelOffset + srcStride] + bufferPosition->SRB * linePointer0[pixelOffset + srcStride + 2]
                                ) >> ShiftAmount
                            );
                        dstScanUV[dstRowOffset + 1] =
                            (byte)
                            (
                                (
                                bufferPosition->SLT * linePointer0[pixelOffset + 1] + bufferPosition->SRT * linePointer0[pixelOffset + 3] +
                                bufferPosition->SLB * linePointer0[pixelOffset + srcStride + 1] + bufferPosition->SRB * linePointer0[pixelOffset + srcStride + 3]
                                ) >> ShiftAmount
                            );
                    }
                    int rightCount;
                    if ((rightCount = linesPosition->RightCount) > 0)
                    {
                        Position* end = bufferPosition + rightCount;
                        // The last pair of both rows is read once for the right group.
                        int offset = _srcImageSize.Width * 2 - 2;
                        byte 
                            v11 = linePointer0[offset], v12 = linePointer0[offset + srcStride],
                            v21 = linePointer0[offset + 1], v22 = linePointer0[offset + srcStride + 1];
                        do
                        {
                            int UL, UR, VL, VR;
                            // The right weights SRT and SRB fall past the edge and take 127.
                            UL = (bufferPosition->SRT + bufferPosition->SRB) * 127;
                            UR = bufferPosition->SLT * v11 + bufferPosition->SLB * v12;
                            VL = (bufferPosition->SRT + bufferPosition->SRB) * 127;
                            VR = bufferPosition->SLT * v21 + bufferPosition->SLB * v22;
                            int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                            dstScanUV[dstRowOffset + 0] = (byte)((UL + UR) >> ShiftAmount);
                            dstScanUV[dstRowOffset + 1] = (byte)((VL + VR) >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                }
            }
            if (_lastLinePositions.HasValue)
            {
                LinePositions linePositions = _lastLinePositions.Value;
                // The last row has Y equal to Height - 1; its lower pair of weights takes 127.
                byte* linePointer0 = srcScanUV + srcStride * linePositions.Y;

                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    byte v11 = linePointer0[0], v12 = linePointer0[1];
                    do
                    {
                        int UL, VL;
                        // Only SRT reaches pair 0 of the last row.
                        UL = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + bufferPosition->SRT * v11;
                        VL = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + bufferPosition->SRT * v12;
                        int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScanUV[dstRowOffset + 0] = (byte)(UL >> ShiftAmount);
                        dstScanUV[dstRowOffset + 1] = (byte)(VL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* insideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != insideEnd; ++bufferPosition)
                {
                    // Inside entries: the lower weights take 127, and the upper pair blends
                    // neighbouring pairs at +0 and +2 for U and +1 and +3 for V.
                    int pixelOffset = bufferPosition->SourceOffset, UL, UR, VL, VR;
                    //left
                    UL = (bufferPosition->SLB + bufferPosition->SRB) * 127;
                    VL = (bufferPosition->SLB + bufferPosition->SRB) * 127;
                    //right
                    UR = bufferPosition->SLT * linePointer0[pixelOffset + 0];
                    VR = bufferPosition->SLT * linePointer0[pixelOffset + 1];
                    int dstRowOffset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                    dstScanUV[dstRowOffset + 0] = 
                        (byte)
                        (
                            (
                                UL + UR + 
                                (bufferPosition->SRT * linePointer0[pixelOffset + 2])
                            ) >> ShiftAmount
                        );
                    dstScanUV[dstRowOffset + 1] =
                        (byte)
                        (
                            (
                                VL + VR +
                                (bufferPosition->SRT * linePointer0[pixelOffset + 3])
                            ) >> ShiftAmount
                        );
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // The last pair of the last row, weighted with SLT only.
                    int offset = _srcImageSize.Width * 2 - 2;
                    byte
                        v11 = linePointer0[offset],
                        v12 = linePointer0[offset + 1];
                    do
                    {
                        int UL, VL;
                        UL = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v11;
                        VL = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v12;
                        offset = bufferPosition->TargetX + bufferPosition->TargetY * dstStride;
                        dstScanUV[offset + 0] = (byte)(UL >> ShiftAmount);
                        dstScanUV[offset + 1] = (byte)(VL >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
        }
    }

    /// <summary>
    /// Конвертирует изображение U и V в U и V изображение с использованием карты конвертации.
    /// </summary>
    /// <param name="srcU">Исходное изображение U.</param>
    /// <param name="srcV">Исходное изображение V.</param>
    /// <param name="dstU">Конвертированное изображение U.</param>
    /// <param name="dstV">Конвертированное изображение V.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void Transform8bppUV(ImageDataSlice srcU, ImageDataSlice srcV, ImageDataSlice dstU, ImageDataSlice dstV)
    {
        // When U and V share a stride on the source side and also on the destination side, the
        // overload taking one stride per side is used; otherwise each of the four planes keeps its
        // own stride.
        if (srcU.Stride == srcV.Stride && dstU.Stride == dstV.Stride)
        {
            Transform8bppUV((byte*)srcU.Pointer, (byte*)srcV.Pointer, srcU.Stride,
                  (byte*)dstU.Pointer, (byte*)dstV.Pointer, dstU.Stride);
        }
        else
        {
            Transform8bppUV((byte*)srcU.Pointer, srcU.Stride, (byte*)srcV.Pointer, srcV.Stride,
                  (byte*)dstU.Pointer, dstU.Stride, (byte*)dstV.Pointer, dstV.Stride);
        }
    }

    /// <summary>
    /// Planar U and V: each plane has one byte per sample and its own source and destination
    /// stride. Edges are handled as in the NV12 transform, with weights outside the source taking
    /// 127. Both planes are read and written at the same SourceOffset and TargetX, so those offsets
    /// must fit both planes.
    /// </summary>
    private unsafe void Transform8bppUV(byte* srcScanU, int srcStrideU, byte* srcScanV, int srcStrideV,
        byte* dstScanU, int dstStrideU, byte* dstScanV, int dstStrideV)
    {
        // U и V - внешняя зона
        fixed (HorizontalLine* outside = _outside)
        {
            HorizontalLine
                *outsideCurrent = outside,
                outsideEnd = outside + _outside.Length;
            // With equal destination strides, one index serves both planes in the fill loop.
            if (dstStrideU == dstStrideV)
            {
                for (; outsideCurrent != outsideEnd; ++outsideCurrent)
                {
                    int dstRowIndex = outsideCurrent->Y * dstStrideU + outsideCurrent->Offset, end = dstRowIndex + outsideCurrent->Length;
                    for (; dstRowIndex < end; dstRowIndex++)
                    {
                        dstScanU[dstRowIndex] = 127;
                        dstScanV[dstRowIndex] = 127;
                    }
                }
            }
            else
            {
                for (; outsideCurrent != outsideEnd; ++outsideCurrent)
                {
                    // Otherwise each plane's run start is computed from its own stride.
                    int dstRowIndexU = outsideCurrent->Y * dstStrideU + outsideCurrent->Offset, endU = dstRowIndexU + outsideCurrent->Length;
                    for (; dstRowIndexU < endU; dstRowIndexU++)
                    {
                        dstScanU[dstRowIndexU] = 127;
                    }
                    int dstRowIndexV = outsideCurrent->Y * dstStrideV + outsideCurrent->Offset, endV = dstRowIndexV + outsideCurrent->Length;
                    for (; dstRowIndexV < endV; dstRowIndexV++)
                    {
                        dstScanV[dstRowIndexV] = 127;
                    }
                }
            }
        }
        // внутренняя зона
        fixed (Position* bufferStart = _sharedPositionsBuffer)
        {
            Position
                *bufferPosition = bufferStart;
            if (_firstLinePositions.HasValue)
            {
                LinePositions linePositions = _firstLinePositions.Value;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    // Sample 0 of row 0 in each plane.
                    byte v1U = srcScanU[0], v1V = srcScanV[0];
                    do
                    {
                        // SLT, SRT and SLB fall above or left of the image and take 127; only SRB
                        // reaches the sample.
                        int U = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) * 127 + bufferPosition->SRB * v1U,
                            V = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) * 127 + bufferPosition->SRB * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* leftInsideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != leftInsideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset;
                    //left
                    int LU = (bufferPosition->SLT + bufferPosition->SRT) * 127,
                        LV = LU;
                    //right
                    int RU = bufferPosition->SLB * srcScanU[pixelOffset + 0],
                        RV = bufferPosition->SLB * srcScanV[pixelOffset + 0];
                    dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)((LU + RU + bufferPosition->SRB * srcScanU[pixelOffset + 1]) >> ShiftAmount);
                    dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)((LV + RV + bufferPosition->SRB * srcScanV[pixelOffset + 1]) >> ShiftAmount);
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // The last sample of row 0 in each plane, at index Width - 1.
                    int offset = _srcImageSize.Width - 1;
                    byte
                        v1U = srcScanU[offset],
                        v1V = srcScanV[offset];
                    do
                    {
                        int U = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLB * v1U,
                            V = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLB * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
            fixed (LinePositions* linesStart = _linePositions)
            {
                LinePositions* linesPosition = linesStart, linesPositionEnd = linesStart + _linePositionsCount;
                for (; linesPosition != linesPositionEnd; ++linesPosition)
                {
                    // Row Y of each plane; the row below is reached by adding that plane's stride.
                    byte* linePointerU0 = srcScanU + srcStrideU * linesPosition->Y,
                          linePointerV0 = srcScanV + srcStrideV * linesPosition->Y;
                    int leftCount;
                    if ((leftCount = linesPosition->LeftCount) > 0)
                    {
                        Position* end = bufferPosition + leftCount;
                        // v1 is the current row and v2 the row below, both at column 0, in each
                        // plane.
                        byte
                            v1U = linePointerU0[0], v1V = linePointerV0[0],
                            v2U = linePointerU0[srcStrideU], v2V = linePointerV0[srcStrideV];
                        do
                        {
                            // SLT and SLB fall left of the image and take 127.
                            int U = (bufferPosition->SLT + bufferPosition->SLB) * 127 + bufferPosition->SRT * v1U + bufferPosition->SRB * v2U,
                                V = (bufferPosition->SLT + bufferPosition->SLB) * 127 + bufferPosition->SRT * v1V + bufferPosition->SRB * v2V;
                            dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                            dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                    Position* insideEnd = bufferPosition + linesPosition->InsideCount;
                    for (; bufferPosition != insideEnd; ++bufferPosition)
                    {
                        int pixelOffset = bufferPosition->SourceOffset;
                        // Full bilinear blend in each plane from SourceOffset and its right
                        // neighbour in rows Y and Y + 1.
                        int U =
                            bufferPosition->SLT * linePointerU0[pixelOffset + 0] + bufferPosition->SRT * linePointerU0[pixelOffset + 1] +
                            bufferPosition->SLB * linePointerU0[pixelOffset + srcStrideU] + bufferPosition->SRB * linePointerU0[pixelOffset + srcStrideU + 1],
                            V =
                            bufferPosition->SLT * linePointerV0[pixelOffset + 0] + bufferPosition->SRT * linePointerV0[pixelOffset + 1] +
                            bufferPosition->SLB * linePointerV0[pixelOffset + srcStrideV] + bufferPosition->SRB * linePointerV0[pixelOffset + srcStrideV + 1];
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                    }
                    int rightCount;
                    if ((rightCount = linesPosition->RightCount) > 0)
                    {
                        Position* end = bufferPosition + rightCount;
                        // The right edge uses column Width - 1 of both rows in each plane.
                        int offset = _srcImageSize.Width - 1;
                        byte
                            v1U = linePointerU0[offset], v2U = linePointerU0[offset + srcStrideU],
                            v1V = linePointerV0[offset], v2V = linePointerV0[offset + srcStrideV];
                        do
                        {
                            int U = (bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLT * v1U + bufferPosition->SLB * v2U,
                                V = (bufferPosition->SRT + bufferPosition->SRB) * 127 + bufferPosition->SLT * v1V + bufferPosition->SLB * v2V;
                            dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                            dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                }
            }
            if (_lastLinePositions.HasValue)
            {
                LinePositions linePositions = _lastLinePositions.Value;
                // The last row, with Y equal to Height - 1, in each plane; its lower pair of
                // weights takes 127.
                byte* linePointerU0 = srcScanU + srcStrideU * linePositions.Y, linePointerV0 = srcScanV + srcStrideV * linePositions.Y;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    byte
                        v1U = linePointerU0[0], v1V = linePointerV0[0];
                    do
                    {
                        // Only SRT reaches column 0 of the last row.
                        int U = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + bufferPosition->SRT * v1U,
                            V = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + bufferPosition->SRT * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* insideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != insideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset;
                    //left
                    int LU = (bufferPosition->SLB + bufferPosition->SRB) * 127,
                        LV = (bufferPosition->SLB + bufferPosition->SRB) * 127;
                    //right
                    int RU = bufferPosition->SLT * linePointerU0[pixelOffset + 0],
                        RV = bufferPosition->SLT * linePointerV0[pixelOffset + 0];
                    dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] =
                        (byte)
                        (
                            (
                                LU + RU +
                                (bufferPosition->SRT * linePointerU0[pixelOffset + 1])
                            ) >> ShiftAmount
                        );
                    dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] =
                        (byte)
                        (
                            (
                                LV + RV +
                                (bufferPosition->SRT * linePointerV0[pixelOffset + 1])
                            ) >> ShiftAmount
                        );
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    // Column Width - 1 of the last row, weighted with SLT.
                    int offset = _srcImageSize.Width - 1;
                    byte
                        v1U = linePointerU0[offset],
                        v1V = linePointerV0[offset];
                    do
                    {
                        int U = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v1U, 
                            V = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideU] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStrideV] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
        }
    }

    /// <summary>
    /// Runs the same algorithm as the separate-stride overload, for the case where one source
    /// stride and one destination stride serve both U and V.
    /// </summary>
    private unsafe void Transform8bppUV(byte* srcScanU, byte* srcScanV, int srcStride,
    byte* dstScanU, byte* dstScanV, int dstStride)
    {
        // U и V - внешняя зона
        fixed (HorizontalLine* outside = _outside)
        {
            // Fills both planes with 127 along each run through one shared index.
            HorizontalLine* p1 = outside, e1 = outside + _outside.Length;
            for (; p1 != e1; ++p1)
            {
                int dstRowIndex = p1->Y * dstStride + p1->Offset, end = dstRowIndex + p1->Length;
                for (; dstRowIndex < end; dstRowIndex++)
                {
                    dstScanU[dstRowIndex] = 127;
                    dstScanV[dstRowIndex] = 127;
                }
            }
        }

        // The blend pass walks the shared buffer in the same layout order as the other transforms.
        fixed (Position* bufferStart = _sharedPositionsBuffer)
        {
            Position
                *bufferPosition = bufferStart;
            if (_firstLinePositions.HasValue)
            {
                LinePositions linePositions = _firstLinePositions.Value;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    byte v1U = srcScanU[0], v1V = srcScanV[0];
                    do
                    {
                        int U, V;
                        // Top-left: three weights take 127, and SRB weights sample 0 of row 0.
                        U = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) * 127 + 
                            bufferPosition->SRB * v1U;
                        V = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SLB) * 127 + 
                            bufferPosition->SRB * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* leftInsideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != leftInsideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, LU, RU, LV, RV;
                    //left
                    LU = (bufferPosition->SLT + bufferPosition->SRT) * 127;
                    LV = (bufferPosition->SLT + bufferPosition->SRT) * 127;
                    //right
                    RU = bufferPosition->SLB * srcScanU[pixelOffset + 0];
                    RV = bufferPosition->SLB * srcScanV[pixelOffset + 0];
                    dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LU + RU + bufferPosition->SRB * srcScanU[pixelOffset + 1]) >> ShiftAmount);
                    dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)((LV + RV + bufferPosition->SRB * srcScanV[pixelOffset + 1]) >> ShiftAmount);
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    int offset = _srcImageSize.Width - 1;
                    byte
                        v1U = srcScanU[offset],
                        v1V = srcScanV[offset];
                    do
                    {
                        int U, V;
                        U = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + 
                            bufferPosition->SLB * v1U;
                        V = (bufferPosition->SLT + bufferPosition->SRT + bufferPosition->SRB) * 127 + 
                            bufferPosition->SLB * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
            fixed (LinePositions* linesStart = _linePositions)
            {
                LinePositions* linesPosition = linesStart, linesPositionEnd = linesStart + _linePositionsCount;
                for (; linesPosition != linesPositionEnd; ++linesPosition)
                {
                    // The shared source stride reaches rows Y and Y + 1 in both planes.
                    byte* linePointer0U = srcScanU + srcStride * linesPosition->Y,
                        linePointer0V = srcScanV + srcStride * linesPosition->Y;
                    int leftCount;
                    if ((leftCount = linesPosition->LeftCount) > 0)
                    {
                        Position* end = bufferPosition + leftCount;
                        byte
                            v1U = linePointer0U[0],
                            v2U = linePointer0U[srcStride],
                            v1V = linePointer0V[0],
                            v2V = linePointer0V[srcStride];
                        do
                        {
                            int U, V;
                            U = (bufferPosition->SLT + bufferPosition->SLB) * 127 + 
                                bufferPosition->SRT * v1U + bufferPosition->SRB * v2U;
                            V = (bufferPosition->SLT + bufferPosition->SLB) * 127 + 
                                bufferPosition->SRT * v1V + bufferPosition->SRB * v2V;
                            dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                            dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                    Position* insideEnd = bufferPosition + linesPosition->InsideCount;
                    for (; bufferPosition != insideEnd; ++bufferPosition)
                    {
                        int pixelOffset = bufferPosition->SourceOffset, U, V;
                        // Four-tap blend. For example, weights 16384, 16384, 0 and 0 on U bytes
                        // 100 and 110 give (1638400 + 1802240) >> 15 = 105.
                        U = bufferPosition->SLT * linePointer0U[pixelOffset + 0] + bufferPosition->SRT * linePointer0U[pixelOffset + 1] + bufferPosition->SLB * linePointer0U[pixelOffset + srcStride] + bufferPosition->SRB * linePointer0U[pixelOffset + srcStride + 1];
                        V = bufferPosition->SLT * linePointer0V[pixelOffset + 0] + bufferPosition->SRT * linePointer0V[pixelOffset + 1] + bufferPosition->SLB * linePointer0V[pixelOffset + srcStride] + bufferPosition->SRB * linePointer0V[pixelOffset + srcStride + 1];
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                    }
                    int rightCount;
                    if ((rightCount = linesPosition->RightCount) > 0)
                    {
                        Position* end = bufferPosition + rightCount;
                        int offset = _srcImageSize.Width - 1;
                        byte
                            v1U = linePointer0U[offset],
                            v2U = linePointer0U[offset + srcStride],
                            v1V = linePointer0V[offset],
                            v2V = linePointer0V[offset + srcStride];
                        do
                        {
                            int U, V;
                            U = (bufferPosition->SRT + bufferPosition->SRB) * 127 + 
                                bufferPosition->SLT * v1U + bufferPosition->SLB * v2U;
                            V = (bufferPosition->SRT + bufferPosition->SRB) * 127 + 
                                bufferPosition->SLT * v1V + bufferPosition->SLB * v2V;
                            dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                            dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                        }
                        while (++bufferPosition != end);
                    }
                }
            }
            if (_lastLinePositions.HasValue)
            {
                LinePositions linePositions = _lastLinePositions.Value;
                byte* linePointer0U = srcScanU + srcStride * linePositions.Y,
                    linePointer0V = srcScanV + srcStride * linePositions.Y;
                int leftCount;
                if ((leftCount = linePositions.LeftCount) > 0)
                {
                    Position* end = bufferPosition + leftCount;
                    byte v1U = linePointer0U[0], v1V = linePointer0V[0];
                    do
                    {
                        int U, V;
                        U = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + 
                            bufferPosition->SRT * v1U;
                        V = (bufferPosition->SLT + bufferPosition->SLB + bufferPosition->SRB) * 127 + 
                            bufferPosition->SRT * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
                Position* insideEnd = bufferPosition + linePositions.InsideCount;
                for (; bufferPosition != insideEnd; ++bufferPosition)
                {
                    int pixelOffset = bufferPosition->SourceOffset, LU, RU, LV, RV;
                    //left
                    LU = (bufferPosition->SLB + bufferPosition->SRB) * 127;
                    LV = (bufferPosition->SLB + bufferPosition->SRB) * 127;
                    //right
                    RU = bufferPosition->SLT * linePointer0U[pixelOffset + 0];
                    RV = bufferPosition->SLT * linePointer0V[pixelOffset + 0];
                    dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = 
                        (byte)
                        (
                            (
                                LU + RU + 
                                (bufferPosition->SRT * linePointer0U[pixelOffset + 1])
                            ) >> ShiftAmount
                        );
                    dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] =
                        (byte)
                        (
                            (
                                LV + RV +
                                (bufferPosition->SRT * linePointer0V[pixelOffset + 1])
                            ) >> ShiftAmount
                        );
                }
                int rightCount;
                if ((rightCount = linePositions.RightCount) > 0)
                {
                    Position* end = bufferPosition + rightCount;
                    int offset = _srcImageSize.Width - 1;
                    byte
                        v1U = linePointer0U[offset],
                        v1V = linePointer0V[offset];
                    do
                    {
                        int U, V;
                        // Last row, right edge: SRT, SRB and SLB take 127, and SLT weights column
                        // Width - 1.
                        U = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v1U;
                        V = (bufferPosition->SRT + bufferPosition->SRB + bufferPosition->SLB) * 127 + bufferPosition->SLT * v1V;
                        dstScanU[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(U >> ShiftAmount);
                        dstScanV[bufferPosition->TargetX + bufferPosition->TargetY * dstStride] = (byte)(V >> ShiftAmount);
                    }
                    while (++bufferPosition != end);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool EnsureMinArraySize<T>(ref T[] array, int size)
    {
        // Returns true when the array is kept because it is already long enough, and false after
        // replacing it with a new zeroed array; old contents are not copied. With a length of 480,
        // a size of 360 keeps the array and a size of 720 replaces it.
        if (array == null || array.Length < size)
        {
            array = new T[size];
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// One run of outside pixels: row Y, first column Offset and Length pixels, all in pixel units.
    /// Each transform scales these by its own bytes per pixel.
    /// </summary>
    private readonly struct HorizontalLine
    {
        public readonly int Y, Offset, Length;

        public HorizontalLine(int y, int offset, int length)
        {
            this.Y = y;
            this.Offset = offset;
            this.Length = length;
        }
    }

    /// <summary>
    /// Groups outside points into runs of consecutive x on one row and appends each finished run to
    /// the list it shares with the plan.
    /// </summary>
    private sealed class HorizontalLineBuilder
    {
        private readonly List<HorizontalLine> _lines;
        /// <summary>
        /// _x1 and _x2 bound the open run, with -1 meaning no run is open; _y is the row of that
        /// run.
        /// </summary>
        private int _x1, _x2, _y;

        public HorizontalLineBuilder(List<HorizontalLine> lines)
        {
            _x1 = -1;
            _x2 = -1;
            _lines = lines;
        }

        /// <summary>
        /// Called once per outside pixel; it extends the open run when x is exactly one past its
        /// end.
        /// </summary>
        public void AddPoint(int x, int y)
        {
            // A new row closes the open run first.
            if (_y != y)
            {
                Flush();
                _y = y;
            }
            // With no run open, a new one starts at x.
            if (_x1 == -1)
            {
                _x1 = x;
                _x2 = x;
            }
            else if (x == _x2 + 1)
            {
                _x2 = x;
            }
            else
            {
                // x neither extends the run by one nor starts it, so the run is closed and a new
                // one begins; a repeated or backward x also lands here. For example, points 2, 3,
                // 4 and 7 on row 5 give run (5, 2, 3) and, once flushed, run (5, 7, 1).
                Flush();
                _x1 = x;
                _x2 = x;
            }
        }

        /// <summary>
        /// Writes the open run, if any, and leaves no run open.
        /// </summary>
        public void Flush()
        {
            if (_x1 != -1)
            {
                // Length counts both ends, so _x1 = 2 and _x2 = 4 give 3.
                _lines.Add(new(_y, _x1, _x2 - _x1 + 1));
            }
            _x1 = -1;
            _x2 = -1;
        }

        /// <summary>
        /// Drops any open run without writing it and sets the row back to 0.
        /// </summary>
        public void Reset()
        {
            _y = 0;
            _x1 = -1;
            _x2 = -1;
        }
    }

    /// <summary>
    /// Per-row accumulator. It first counts references through IncreaseTotal, then, after
    /// SetBuffer, writes Positions into its slice of the shared buffer and counts them by group.
    /// </summary>
    private class Line
    {
        /// <summary>
        /// _totalCount comes from the counting pass and the three group counts from the Add calls.
        /// They must agree, because the slice is _totalCount entries long while the transforms
        /// advance by the group counts.
        /// </summary>
        private int _leftCount, _insideCount, _rightCount, _totalCount;
        private Position[]? _positions;
        /// <summary>
        /// Start of this line's slice in the shared buffer.
        /// </summary>
        private int _offset;
        /// <summary>
        /// Write cursor into the slice, advanced by each Add call.
        /// </summary>
        private int _currentOffset;

        /// <summary>
        /// Source row index, or -1 for the top band; it is set once at construction.
        /// </summary>
        public int Y { get; }

        public Line(int y)
        {
            this.Y = y;
        }

        /// <summary>
        /// Reset leaves _offset and _currentOffset alone; SetBuffer sets both before the next
        /// writes.
        /// </summary>
        public void Reset()
        {
            _totalCount = 0;
            _leftCount = 0;
            _rightCount = 0;
            _insideCount = 0;
            // With the buffer reference cleared, Add calls fail until SetBuffer runs again.
            _positions = null;
        }

        /// <summary>
        /// Must be called after the counting pass and before any Add call; both offsets start at
        /// the slice start.
        /// </summary>
        public void SetBuffer(Position[] buffer, int offset)
        {
            _positions = buffer;
            _offset = offset;
            _currentOffset = offset;
        }

        public int Offset => _offset;
        public int LeftCount => _leftCount;
        public int InsideCount => _insideCount;
        public int TotalCount => _totalCount;
        public int RightCount => _rightCount;
        public Position[]? Positions => _positions;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddLeft(ref Position position)
        {
            _positions![_currentOffset] = position;
            _currentOffset++;
            _leftCount++;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(ref Position position)
        {
            _positions![_currentOffset] = position;
            _currentOffset++;
            _insideCount++;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AddRight(ref Position position)
        {
            _positions![_currentOffset] = position;
            _currentOffset++;
            _rightCount++;
        }

        /// <summary>
        /// Sorts only this line's slice, from _offset over _totalCount entries, with
        /// Position.SourceOffsetComparer; zero or one entry needs no sort.
        /// </summary>
        public void Seal()
        {
            if (_totalCount > 1)
            {
                Array.Sort(_positions!, _offset, _totalCount, Position.SourceOffsetComparer);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void IncreaseTotal()
        {
            _totalCount++;
        }
    }

    /// <summary>
    /// Immutable snapshot of one line taken in Seal: its row and its group counts, which the
    /// transforms use to advance through the shared buffer.
    /// </summary>
    private readonly struct LinePositions
    {
        public readonly int Y, LeftCount, InsideCount, RightCount;

        public LinePositions(int y, int leftCount, int insideCount, int rightCount)
        {
            Y = y;
            LeftCount = leftCount;
            InsideCount = insideCount;
            RightCount = rightCount;
        }
    }
}
