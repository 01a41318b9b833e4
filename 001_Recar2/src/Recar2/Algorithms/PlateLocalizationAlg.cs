/*
 * Finds plate-sized horizontal bands in a grey frame and returns them as zones. The frame, minus
 * the ignored top and bottom lines, is turned into a horizontal gradient, contrast-stretched by
 * cutting the histogram tails, and split into vertical strips; the row averages of each strip form
 * one profile per strip. Pairs of profile minima that lie a plate height apart and enclose a high
 * bump become candidates, stored as exactly MinimumQuantityThreshold slots per strip, so a flat
 * index divided by that count gives the strip. Weak overlapping candidates in nearby strips are
 * dropped, and the strongest survivors get a strip offset from smoothed neighbour scores before
 * becoming rectangles with size limits. Buffers live in fields and are resized only when the frame
 * size or the cropped height changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL.Algorithms;
using Dalledor.IPL.Collections;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    public sealed class PlateLocalizationAlg : IPlateLocalizationPhase
    {
        /// <summary>
        /// Размер усредненного гистограммного массива
        /// </summary>
        private const int HIST_SIZE = 1021; 
        /// <summary>
        /// Максимальное значение в сдвигаемом промежутке
        /// </summary>
        private const int SHIFT_MAX_INDEX = 255;
        /// <summary>
        /// Коэффициент соседа 0 (тот же отрезок в n+1 и n ширинах)
        /// </summary>
        private const double COEF_NEIRBORNGHT_0 = 1.0;
        /// <summary>
        /// Коэффициент соседа 1 (соседний отрезок, что в n шириин лево/право)
        /// </summary>
        private const double COEF_NEIRBORNGHT_1 = 0.3;
        /// <summary>
        /// Коэффициент соседа 2 (отрезки через один)
        /// </summary>
        private const double COEF_NEIRBORNGHT_2 = 0.1;

        /// <summary>
        /// Counts pixels per gradient value. Each gradient value indexes a bin directly, so values
        /// must lie in 0..1020.
        /// </summary>
        private readonly int[] _histogram = new int[HIST_SIZE];
        private readonly PlaHelper.DecSortBySquareComparer _dss = new PlaHelper.DecSortBySquareComparer();
        /// <summary>
        /// Contrast-stretched gradient bytes, one per pixel of the cropped frame, read by
        /// MakeColumns.
        /// </summary>
        private readonly EffectiveArray<byte> _gradientImage = new EffectiveArray<byte>();
        /// <summary>
        /// Horizontal gradient of the cropped frame, _width * _height values, with its first row
        /// taken from row TopIgnoreLines.
        /// </summary>
        private readonly EffectiveArray<short> _gradient = new EffectiveArray<short>();
        /// <summary>
        /// Flattened candidates: strip n owns the slots starting at n * MinimumQuantityThreshold,
        /// strongest first, padded with Extremum.Zero.
        /// </summary>
        private readonly EffectiveList<Extremum> _cands = new EffectiveList<Extremum>();
        private readonly EffectiveList<Cands> _candss = new EffectiveList<Cands>();
        private readonly EffectiveList<Extremum> _findMinimums = new EffectiveList<Extremum>();
        /// <summary>
        /// Copy of the candidates with eliminated entries zeroed; PrecizeCands also zeroes each
        /// candidate it picks.
        /// </summary>
        private readonly EffectiveArray<Extremum> _eliminatesCands = new EffectiveArray<Extremum>();
        /// <summary>
        /// Ping-pong buffers for GetColRelative, holding the best overlap score per strip and its
        /// smoothed versions.
        /// </summary>
        private readonly EffectiveList<Extremum> _candsLine1 = new EffectiveList<Extremum>();
        private readonly EffectiveList<Extremum> _candsLine2 = new EffectiveList<Extremum>();

        private int _frameWidth;
        private int _frameHeight;
        private int _width;
        private int _height;
        private int _columnCount;
        private int _columnWidth;
        /// <summary>
        /// Maximum plate widths at the top and bottom of the frame, scaled by ExpandColumnWidth;
        /// they set both the strip width and the zone width.
        /// </summary>
        private int _maxPlateWidthTInternal;
        private int _maxPlateWidthBInternal;
        /// <summary>
        /// Half of ColsPerPlate plus one, truncated; RefineSquare uses it to place its neighbour
        /// window.
        /// </summary>
        private int _halfCols;
        private double[][] _columns;
        /// <summary>
        /// For each strip, every candidate that survived SetMarks, before the top-N cut; rebuilt on
        /// each call.
        /// </summary>
        private List<Extremum>[] _candsNotCutted;

        internal PlateLocalizationAlg(IParametersProvider<PlateLocalizationAlgParameters> parametersProvider)
        {
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            ParametersProvider = parametersProvider;
        }

        [NotNull] public IParametersProvider<PlateLocalizationAlgParameters> ParametersProvider { get; }

        /// <summary>
        /// Поиск зоны с картой
        /// </summary>
        public PlateLocateZone[] Process(Matrix matrix, BinaryMatrix? mask = null)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsFalse(matrix.IsEmpty, nameof(matrix), "Matrix is empty.");

            // Read once, so every stage of this call sees the same parameters object.
            PlateLocalizationAlgParameters parameters = ParametersProvider.Parameters;

            if (!InitializeArray(matrix, parameters))
                return Preallocated<PlateLocateZone>.EmptyArray;

            HorizGradient(matrix, mask, parameters);

            MakeColumns(_columns, _columnWidth);

            EffectiveArray<Extremum> candidats = SearchCands(_columns, parameters);
            if (candidats.Count == 0)
                return Preallocated<PlateLocateZone>.EmptyArray;

            // Elimination works on a copy, so candidats keeps every value; GetColRelative and
            // MakePlates still read spans and scores from it by the same index.
            EffectiveArray<Extremum> eliminatestCands = EliminateWeakestCands(candidats, parameters);

            EffectiveArray<Cands> precisedCandidats = PrecizeCands(candidats, eliminatestCands, parameters);

            return precisedCandidats.Count == 0
                ? Preallocated<PlateLocateZone>.EmptyArray
                : MakePlates(candidats, precisedCandidats, parameters);
        }

        private bool InitializeArray(Matrix matrix, PlateLocalizationAlgParameters parameters)
        {
            _maxPlateWidthTInternal = (int)(parameters.ExpandColumnWidth * parameters.PlateMaxWidthTop);
            _maxPlateWidthBInternal = (int)(parameters.ExpandColumnWidth * parameters.PlateMaxWidthBottom);

            // Uses the cached frame height, so a change in the ignore lines alone also forces
            // reallocation.
            int height = _frameHeight - parameters.TopIgnoreLines - parameters.BottomIgnoreLines;

            if (matrix.Width != _frameWidth || matrix.Height != _frameHeight || height != _height)
            {
                // Rows left after dropping the ignored lines; zero or fewer throws.
                int twidth = matrix.Height - (parameters.TopIgnoreLines + parameters.BottomIgnoreLines);
                if (twidth <= 0)
                    throw new ArgumentException("Image height is less than ignore lines from above and below.", nameof(matrix));

                _width = _frameWidth = matrix.Width;
                _frameHeight = matrix.Height;
                _height = twidth;
                // Example: expanded widths 120 and 240 with ColsPerPlate 4 give strips of (120 +
                // 240) / 2 / 4 = 45 pixels. A 1000-pixel frame then gets 23 strips, the last one
                // 10 pixels wide.
                _columnWidth = System.Math.Min(_width, (_maxPlateWidthTInternal + _maxPlateWidthBInternal) / 2 / parameters.ColsPerPlate);
                if (_columnWidth == 0) _columnWidth = 1;

                _columnCount = _width / _columnWidth;
                if (_width % _columnWidth != 0)
                    _columnCount++;

                if (_columnCount == 0)
                    return false;

                _columns = new double[_columnCount][];
                for (int i = 0; i < _columns.Length; i++)
                    _columns[i] = new double[_height];

                _halfCols = (int)(parameters.ColsPerPlate / 2.0 + 1.0);

                int size = _width * _height;

                _gradient.Reallocate(size);
                _gradientImage.Reallocate(size);
            }

            // Rebuilt on every call because SearchCands only appends to these lists.
            _candsNotCutted = new List<Extremum>[_columnCount];
            for (int i = 0; i < _candsNotCutted.Length; i++)
                _candsNotCutted[i] = new List<Extremum>();

            return true;
        }

        /// <summary>
        /// Fills _gradient for the cropped rows, then stretches it into _gradientImage between the
        /// histogram tail cut-offs.
        /// </summary>
        private void HorizGradient(Matrix matrix, BinaryMatrix? mask, PlateLocalizationAlgParameters parameters)
        {
            // оптимизация памяти
            if (matrix.Data.Length == _gradient.Count)
            {
                if (mask == null)
                {
                    Gradient.Horizontal(matrix, _gradient.Data);
                }
                else
                {
                    // The buffer is reused across frames, so it is zeroed before the masked
                    // gradient writes into it.
                    System.Array.Clear(_gradient.Data, 0, _gradient.Data.Length);
                    Gradient.Horizontal(matrix, mask, _gradient.Data);
                }
            }
            else 
            {
                // Sizes differ when lines are ignored. The whole frame is processed, then only the
                // _width * _height values starting at row TopIgnoreLines are copied, which drops
                // the top and bottom lines.
                short[] grd = new short[matrix.Data.Length];
                if (mask == null)
                    Gradient.Horizontal(matrix, grd);
                else
                    Gradient.Horizontal(matrix, mask, grd);
                int pos = parameters.TopIgnoreLines * _width;
                System.Array.Copy(grd, pos, _gradient.Data, 0, _gradient.Count);
            }
                
            CalcHistogram();
            (int min, int max) = CutTails(parameters);

            if (max > min)
            {
                PlaHelper.Contrast(min, max, _gradient, _gradientImage);
            }
            else
            {
                // When the tail cuts cross, a fixed range 255 wide starting at min is used
                // instead, capped at HIST_SIZE.
                max = System.Math.Min(min + SHIFT_MAX_INDEX, HIST_SIZE);
                PlaHelper.Contrast(min, max, _gradient, _gradientImage);
            }
        }

        /// <summary>
        /// Обрезка хвостов гистограммы
        /// </summary>
        private Tuple<int, int> CutTails(PlateLocalizationAlgParameters parameters)
        {
            // Pixels excluding a one-pixel border, the same total that CalcHistogram leaves in the
            // bins.
            int count = (_width - 2) * (_height - 2);

            double lowerLimitSquare = count * parameters.LowerLimitSquareHistogram;
            int i = 0;
            int j = 0;
            // j ends one past the bin where the running total from the low end first reaches the
            // limit. Example: count 10000, fraction 0.01 and first bins of 80 and 30 give a limit
            // of 100, and min becomes 2.
            while (i < lowerLimitSquare && j < _histogram.Length)
                i += _histogram[j++];

            double upperLimitSquare = count * parameters.UpperLimitSquareHistogram;
            int k = 0;
            int l = _histogram.Length - 1;
            // l ends one below the bin where the total from the high end reaches its limit. If the
            // two cuts overlap, max ≤ min and HorizGradient falls back to a fixed range.
            while (k < upperLimitSquare && l >= 0)
                k += _histogram[l--];

            return Tuple.Create(j, l);
        }

        /// <summary>
        /// Составление гистограммы
        /// </summary>
        private void CalcHistogram()
        {
            System.Array.Clear(_histogram, 0, _histogram.Length);
            
            short[] gradArray = _gradient.Data;

            // The first and last rows are skipped.
            for (int i = _width; i < _gradient.Count - _width; i++)
                _histogram[gradArray[i]]++;

            // Inner rows still include their first and last pixels. Taking 2 * (_height - 2) from
            // bin 0 leaves (_width - 2) * (_height - 2) counts, the total CutTails expects,
            // treating those border pixels as zeros.
            _histogram[0] -= 2 * _height - 4;
        }

        /// <summary>
        /// Получение массива столбиков
        /// </summary>
        private void MakeColumns(double[][] columns, int columnWidth)
        {
            // Each strip covers _columnWidth pixels, with the last one clipped at the right edge;
            // each profile entry is the mean of one row inside the strip.
            int start = 0;
            int end = start + columnWidth - 1;

            byte[] gradImage = _gradientImage.Data;

            foreach (double[] col in columns)
            {
                if (end >= _width)
                    end = _width - 1;

                int part = end - start + 1;

                for (int j = 0; j < col.Length; j++)
                {
                    int posArray = j * _width + start;
                    double avr = gradImage.Average(posArray, part);
                    col[j] = System.Math.Min(avr, 255.0);
                }

                // start advances by the strip's real width, so strips tile each row without gaps.
                start += part;
                end += part;
            }
        }

        /// <summary>
        /// Нахождение всех локальных минимумов
        /// </summary>        
        /// <param name="column">столбик</param>
        /// <returns>массив индексов локальных минимумов</returns>
        private EffectiveArray<Extremum> FindMinimums(double[] column)
        {
            int length = column.Length;
            // Fewer than two samples give no minima.
            if (length < 2)
                return EffectiveArray<Extremum>.Empty;

            _findMinimums.Clear(length);

            // 0 Ноль
            double valuePrevPrev = column[0];
            double valuePrev = column[1];

            for (int i = 1; i < length - 1; i++)
            {
                double valueCur = column[i + 1];

                // A minimum needs one strict side, so a flat bottom records both its ends: values
                // 5,3,3,6 mark rows 1 and 2. Rows 0 and length - 1 are never minima, and a Min2 of
                // 0 marks the minimum as not yet paired.
                if (valuePrev <= valuePrevPrev && valuePrev < valueCur || 
                    valuePrev < valuePrevPrev && valuePrev <= valueCur)
                    _findMinimums.Add(new Extremum(i, 0, 0));
              
                // сдвиг на 1
                valuePrevPrev = valuePrev;
                valuePrev = valueCur;
            }

            return _findMinimums.ToArray();
        }


        /// <summary>
        /// поиск кандидатов
        /// </summary>
        /// <param name="columns">массив столбиков</param>
        /// <returns>массив кандидатов</returns>
        private EffectiveArray<Extremum> SearchCands(double[][] columns, PlateLocalizationAlgParameters parameters)
        {
            // Preallocation only; the number of entries added is columns.Length *
            // MinimumQuantityThreshold.
            int capacity = System.Math.Max(columns.Length, parameters.MinimumQuantityThreshold);
            _cands.Clear(capacity * capacity);

            for (int n = 0; n < columns.Length; n++)
            {
                int count = 0;
                EffectiveArray<Extremum> mins = FindMinimums(columns[n]);
     
                // A strip without minima jumps to the padding, so it still fills its slots.
                if (mins.Count == 0)
                    goto exit;

                for (int i = 0; i < mins.Count; i++)
                {
                    // Only pairs scoring strictly above MinSquareThreshold are kept, and each
                    // minimum keeps its single best-scoring partner.
                    double maxSquare = parameters.MinSquareThreshold;
                    int min_i1 = mins.Data[i].Min1;

                    // расчет минимальной и максимальной высоты для нашего минимума
                    double minPlateSize = GetMinPlateHeight(min_i1, parameters);
                    double maxPlateSize = GetMaxPlateHeight(min_i1, parameters);

                    // нахождения всех объемов при более удаленном локальном минимуме
                    for (int j = 1; i + j < mins.Count && (mins.Data[i + j].Min1 - min_i1) < maxPlateSize; j++)
                    {
                        int min_ij = mins.Data[i + j].Min1;

                        // проверяем, совпадают ли высоты. 0 при этом тоже считается минимумом.
                        // чтобы тот фрагмент признать локальным минимумом, он должен быть = или больше максимальной высоты минимума минус 1 и меньше минимальной высоты минимума + 1
                        if (min_ij - min_i1 + 1 < minPlateSize)
                            continue;

                        //тогда нашли объем
                        double square = PlaHelper.Square(columns[n], min_i1, min_ij);

                        //если объем больше максимального
                        if (square > maxSquare)
                        {
                            //то это новый максимальный объем
                            maxSquare = square;
                            //найденному минимуму присваиваем объем и откладываем для последующего сравнения
                            mins.Data[i] = new Extremum(min_i1, min_ij, maxSquare);
                        }
                    }

                    // если мы нигде не встретили обустимых расстояний, то пометим этот минимум как "Ноль"
                    if (mins.Data[i].Min2 == 0)
                        mins.Data[i] = Extremum.Zero;
                }

                // пометим все ненужные нам минимумы, для дальнейшего поиска
                PlaHelper.SetMarks(mins);

                // Survivors of SetMarks, kept per strip for the overlap search in GetColRelative.
                List<Extremum> candssNotCutt = _candsNotCutted[n];

                // добавим все минимумы для этого столбика в кандидаты для последующего поиска кандидатов
                for (int i = 0; i < mins.Count; i++)
                {
                    Extremum extrem = mins.Data[i];
                    if (!extrem.IsZero)
                        candssNotCutt.Add(extrem);
                }

                // Strongest first, so the loop below takes the top MinimumQuantityThreshold
                // entries and stops at the first Zero, which sorts after any positive score.
                System.Array.Sort(mins.Data, 0, mins.Count, _dss);
                for (int i = 0; i < mins.Count && count < parameters.MinimumQuantityThreshold; i++)
                {
                    if (mins.Data[i].IsZero)
                        break;

                    // добавим кандидата
                    _cands.Add(mins.Data[i]);
                    count++;
                }

                exit:
                // заполним нулями для выравнивания массива.
                while (count < parameters.MinimumQuantityThreshold)
                {
                    // Padding keeps exactly MinimumQuantityThreshold slots per strip, so index /
                    // MinimumQuantityThreshold gives the strip everywhere downstream.
                    _cands.Add(Extremum.Zero);
                    count++;
                }
            }

            return _cands.ToArray();
        }

        /// <summary>
        /// Compares every candidate with all others in strips up to ElimWeakCandsNeighborCount
        /// away, its own strip included, and zeroes the lower score of each pair sharing at least
        /// two rows; equal scores both survive. Only the unmodified input is read, so a candidate
        /// already zeroed in the copy still eliminates others.
        /// </summary>
        private EffectiveArray<Extremum> EliminateWeakestCands(EffectiveArray<Extremum> extremums, PlateLocalizationAlgParameters parameters)
        {
            _eliminatesCands.Reallocate(extremums.Count);
            System.Array.Copy(extremums.Data, _eliminatesCands.Data, extremums.Count);

            for (int n = 0; n < _columnCount; n++)
            {
                int thresCount = parameters.MinimumQuantityThreshold;

                int n1 = System.Math.Max(n - parameters.ElimWeakCandsNeighborCount, 0);
                int n2 = System.Math.Min(n + parameters.ElimWeakCandsNeighborCount, _columnCount - 1);

                for (int i = 0; i < thresCount; i++)
                {
                    int cur = n * thresCount + i;

                    Extremum extremCur = extremums.Data[cur];

                    if (extremCur.IsZero)
                        continue;

                    for (int j = n1; j <= n2; j++)
                    {
                        for (int k = 0; k < thresCount; k++)
                        {
                            int cur2 = j * thresCount + k;

                            if (cur == cur2)
                                continue;

                            Extremum extremCur2 = extremums.Data[cur2];

                            if (extremCur2.IsZero || extremCur.Square == extremCur2.Square)
                                continue;

                            int diffMax1 = System.Math.Max(extremCur.Min1, extremCur2.Min1);
                            int diffMin2 = System.Math.Min(extremCur.Min2, extremCur2.Min2);

                            // Spans [10..20] and [20..30] share one row and give 0 here, so both
                            // are kept.
                            if (diffMin2 - diffMax1 <= 0)
                                continue;

                            _eliminatesCands.Data[extremCur.Square < extremCur2.Square ? cur : cur2] = Extremum.Zero;
                        }
                    }
                }
            }

            return _eliminatesCands;
        }

        /// <summary>
        /// уточнение кандидатов
        /// </summary>
        /// <param name="mins">массив всех локальных минимумов</param>
        /// <param name="cands">массив контрастных отрезков</param>
        /// <returns>массив уточненных кандидатов на локализацию</returns>
        private EffectiveArray<Cands> PrecizeCands(EffectiveArray<Extremum> mins, EffectiveArray<Extremum> cands, PlateLocalizationAlgParameters parameters)
        {
            if (cands.Count == 0)
                return EffectiveArray<Cands>.Empty;

            _candss.Clear(parameters.PlatesNeeded);
            var candArray = cands.Data;

            int platesNeeded = parameters.PlatesNeeded;
            // Each pass takes the highest remaining score, the lowest index on ties, so at most
            // PlatesNeeded results come out in descending score order.
            for (int i = 0; i < platesNeeded; i++)
            {
                // смотрим первый контрастный объект и обозначаем его как максимальный
                int reference = 0;
                double maxsquare = candArray[reference].Square;

                // смотрим все отрезки на котрастность
                for (int j = 1; j < cands.Count; j++)
                {
                    double square = candArray[j].Square;

                    if (square <= maxsquare)
                        continue;

                    maxsquare = square;
                    reference = j;
                }

                // если уже не контрастные, то выходим
                if (cands.Data[reference].IsZero)
                    break;

                // нашли контраст
                // пометим, что мы уже его не будем рассматривать
                cands.Data[reference] = Extremum.Zero;

                // сместим наш контрастый объект в соответствии с его относительным расположением
                int relative = GetColRelative(mins, reference, parameters);

                // The index is valid in both candidate arrays, since the eliminated copy keeps the
                // same layout.
                _candss.Add(new Cands(reference, relative));
            }

            // массив контрастных объектов и их относительных сдвигов
            return _candss.ToArray();
        }

        /// <summary>
        /// Looks at strips from ColsPerPlate - 1 to the left to ColsPerPlate - 1 to the right of
        /// the candidate's strip, clipped to the frame. Example: threshold 3, ColsPerPlate 4 and
        /// index 7 give strip 2; t0 = 3 * (2 - 4 + 1) = -3, so size 21 becomes 18 with t0 at 0,
        /// covering strips 0..5.
        /// </summary>
        private int GetColRelative(EffectiveArray<Extremum> cands, int index, PlateLocalizationAlgParameters parameters)
        {
            // вычисляем начало обсчитываемой прямой
            // диапазон моет содержать отрицательные элементы
            int t0 = parameters.MinimumQuantityThreshold * ((index / parameters.MinimumQuantityThreshold) - parameters.ColsPerPlate + 1);

            // вычисляем размер обсчитываемой прямой
            int size = ((parameters.ColsPerPlate * 2) - 1) * parameters.MinimumQuantityThreshold;
            if (t0 < 0)
            {
                size += t0;
                t0 = 0;
            }

            // если диапазон больше доступных элементов, то поправим размеры
            if (t0 + size > cands.Count)
                size = cands.Count - t0;

            Extremum refCand = cands.Data[index];
            // Span length used to normalise the overlap; a span [10..19] gives 10.
            double refCandSize = refCand.Min2 - refCand.Min1 + 1;

            int start = t0 / parameters.MinimumQuantityThreshold;
            int end = (t0 + size) / parameters.MinimumQuantityThreshold;

            if (end > _columnCount)
                end = _columnCount;

            // добавим в список кандидаты ненулевые пересекающиеся отрезки
            _candsLine1.Clear(end - start);

            for (int i = start; i < end; i++)
            {
                Extremum cand = Extremum.Zero;
                double sqr = 0;
                // In each strip, picks the not-cut span whose score times shared rows divided by
                // refCandSize is largest; a strip with no overlap keeps Zero with score 0.
                foreach (Extremum ncut in _candsNotCutted[i])
                {
                    int crossPixels = PlaHelper.GetCrossingPixels(refCand, ncut);
                    double normSqr = ncut.Square * crossPixels / refCandSize;
                    if (crossPixels > 0 && normSqr > sqr)
                    {
                        cand = ncut;
                        sqr = normSqr;
                    }
                }
                _candsLine1.Add(new Extremum(cand, sqr));
            }

            // Input and output swap after each pass, so inputList holds the last result. With
            // SquareIterations 0 it still holds the unsmoothed values.
            EffectiveList<Extremum> inputList = _candsLine1;
            EffectiveList<Extremum> outputList = _candsLine2;

            // уточняем расстояния
            for (int i = 0; i < parameters.SquareIterations; i++)
            {
                RefineSquare(inputList.ToArray(),
                             outputList,
                             parameters);
                EffectiveList<Extremum> a = inputList;
                inputList = outputList;
                outputList = a;
            }

            EffectiveArray<Extremum> candsLine = inputList.ToArray();

            // posRel is the candidate's position inside the window, so the returned offset always
            // lands on a strip within it; ties keep the leftmost strip.
            int posRel = index / parameters.MinimumQuantityThreshold - start;
            int relative = 0;
            double maxSqrt = double.MinValue;

            // ищем максимальный
            for (int i = 0; i < candsLine.Count; i++)
            {
                if (candsLine.Data[i].Square > maxSqrt)
                {
                    relative = i - posRel;
                    maxSqrt = candsLine.Data[i].Square;
                }
            }

            return relative;
        }

        /// <summary>
        /// Улучшение оценки (объема) минимума
        /// </summary>
        private void RefineSquare(EffectiveArray<Extremum> input, EffectiveList<Extremum> output, PlateLocalizationAlgParameters parameters)
        {
            // Replaces each score with a weighted sum over neighbouring entries: weight 1.0 for
            // itself, 0.3 at distance one and 0.1 further out. Entries with a Min1 or Min2 of 0
            // are copied unchanged.
            output.Clear(input.Count);

            for (int i = 0; i < input.Count; i++)
            {
                Extremum extremCur = input.Data[i];
                if (extremCur.Min1 == 0 || extremCur.Min2 == 0)
                {
                    output.Add(extremCur);
                    continue;
                }

                // The window holds ColsPerPlate entries starting _halfCols - 1 to the left and is
                // shortened at either end. Example: ColsPerPlate 4 gives _halfCols 3; for entry 5
                // of 10 it covers entries 3..6 and sums 0.1, 0.3, 1.0 and 0.3 times their scores.
                int i1 = i - (_halfCols - 1);
                int i2 = parameters.ColsPerPlate;
                if (i < _halfCols - 1)
                {
                    i1 = 0;
                    i2 = _halfCols + i;
                }

                if (i > input.Count - _halfCols)
                    i2 = input.Count - i + (_halfCols - 1);

                double refcolmins = 0;
                int end = System.Math.Min(i1 + i2, input.Count);
                while (i1 < end)
                {
                    double koef = System.Math.Abs(i - i1) switch
                    {
                        0 => COEF_NEIRBORNGHT_0,   // тот же отрезок в n+1 и n ширинах
                        1 => COEF_NEIRBORNGHT_1,   // соседний отрезок, что в n шириин лево/право
                        _ => COEF_NEIRBORNGHT_2,   // отрезки через один
                    };

                    refcolmins += koef * input.Data[i1].Square;
                    i1++;
                }

                // Keeps the span of the current entry and replaces only its score.
                output.Add(new Extremum(extremCur, refcolmins));
            }
        }

        /// <summary>
        /// преобразование кандидатов в локализованные зоны по обратной связи
        /// </summary>
        private PlateLocateZone[] MakePlates(
            EffectiveArray<Extremum> mins, 
            EffectiveArray<Cands> cands, 
            PlateLocalizationAlgParameters parameters)
        {
            var result = new List<PlateLocateZone>(cands.Count);

            for (int i = 0; i < cands.Count; i++)
            {
                var cand = cands.Data[i];
                // Reads from the unmodified candidates, whose spans are in cropped rows; adding
                // TopIgnoreLines converts them back to frame rows.
                var min = mins.Data[cand.Index];

                int y0 = min.Min1 + parameters.TopIgnoreLines;
                if (y0 < 0) y0 = 0;

                int y1 = min.Min2 + parameters.TopIgnoreLines;
                if (y1 >= _frameHeight) y1 = _frameHeight - 1;

                double y = (y0 + y1) / 2.0;


                // Width expected at the band's centre, interpolated between the expanded top and
                // bottom widths.
                double size = GetPlateSize(y, _maxPlateWidthTInternal, _maxPlateWidthBInternal);
                // Offset of a strip's centre pixel, for example 4 for a width of 9 or 10.
                int shift = _columnWidth % 2 == 0 ? (_columnWidth / 2) - 1 : _columnWidth / 2;

                int col = (cand.Index / parameters.MinimumQuantityThreshold) + cand.Relative;

                int iiMaxx;
                if (col < _columnCount - 1)
                {
                    iiMaxx = col * _columnWidth + shift;
                }
                else
                {
                    // The last strip may be narrower, so its centre comes from its true start and
                    // the frame's right edge: a frame 100 wide with 4 strips of 30 gives (100 +
                    // 90) / 2 - 1 = 94.
                    iiMaxx = (_frameWidth + _columnWidth * (_columnCount - 1)) / 2 - 1;
                }

                // Splits the width around the centre so that x1 - x0 + 1 is about size, then clips
                // to the frame.
                double size0 = size / 2;
                double size1 = size - size0 - 1;

                int x0 = System.Math.Max((int)(iiMaxx - size0), 0);
                int x1 = System.Math.Min((int)(iiMaxx + size1), _frameWidth - 1);

                // увеличение зоны
                int min_h = (int)GetMinPlateHeight(y, parameters);
                int max_h = (int)GetMaxPlateHeight(y, parameters);
                int min_w = (int)GetMinPlateWidth(y, parameters);
                int max_w = (int)GetMaxPlateWidth(y, parameters);

                // Right and bottom are passed one past the last included pixel, and the weight is
                // the candidate's score.
                result.Add(new PlateLocateZone(
                    Rectangle.FromLTRB(x0, y0, x1 + 1, y1 + 1),
                    min.Square, min_h, max_h, min_w, max_w));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Linear interpolation from top at y = 0 to bottom at y = _height; top 100, bottom 200 and
        /// y at half of _height give 150.
        /// </summary>
        private double GetPlateSize(double y, int top, int bottom)
            => top + y * (bottom - top) / _height;

        private double GetMinPlateHeight(double y, PlateLocalizationAlgParameters parameters)
            => GetPlateSize(y, parameters.PlateMinHeightTop, parameters.PlateMinHeightBottom);

        private double GetMaxPlateHeight(double y, PlateLocalizationAlgParameters parameters)
            => GetPlateSize(y, parameters.PlateMaxHeightTop, parameters.PlateMaxHeightBottom);

        private double GetMinPlateWidth(double y, PlateLocalizationAlgParameters parameters)
            => GetPlateSize(y, parameters.PlateMinWidthTop, parameters.PlateMinWidthBottom);

        private double GetMaxPlateWidth(double y, PlateLocalizationAlgParameters parameters)
            => GetPlateSize(y, parameters.PlateMaxWidthTop, parameters.PlateMaxWidthBottom);

        #region Nested Types

        /// <summary>
        /// Index is the flat candidate index, strip * MinimumQuantityThreshold + slot; Relative is
        /// the strip offset from GetColRelative.
        /// </summary>
        private readonly struct Cands
        {
            public readonly int Index;
            public readonly int Relative;

            public Cands(int index, int relative)
            {
                Index = index;
                Relative = relative;
            }

            public override string ToString()
                => $"Index: {Index}, Relative: {Relative}";
        }

        #endregion
    }
}
