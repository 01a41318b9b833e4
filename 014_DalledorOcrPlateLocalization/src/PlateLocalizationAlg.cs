/*
 * Locates candidate plate zones in a frame from its horizontal gradient. Process runs a fixed
 * chain: size the buffers, compute and stretch the gradient of the rows between the ignored
 * margins, and average each row inside vertical strips. Minima of each strip profile are paired
 * into bands that fit the plate height for their row, and overlapping weaker bands are pruned. The
 * strongest bands are picked, their horizontal offset is estimated, and they are converted to
 * frame rectangles. Candidates travel in a flat array with MinimumQuantityThreshold slots per
 * strip, and buffers persist between calls.
 */
namespace Dalledor.Ocr.PlateLocalization
{
    using Algorithms;
    using Systems.Config;
    using IPL;
    using Imaging;
    using Setup;
    using Setup.Controls;
    using Setup.Settings;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Dalledor.IPL.Collections;
    using Extremum = Recar2.Algorithms.Extremum;

    public sealed class PlateLocalizationAlg
        : AlgorithmBase
    {
        /// <summary>
        /// The histogram is indexed directly by gradient value, so every gradient in the analysed
        /// rows must lie in 0..HIST_SIZE-1.
        /// </summary>
        private const int HIST_SIZE = 1021;
        /// <summary>
        /// RefineSquare weights for the column itself, its direct neighbours and columns further
        /// out.
        /// </summary>
        private const double COEF_NEIRBORNGHT_0 = 1.0;
        private const double COEF_NEIRBORNGHT_1 = 0.3;
        private const double COEF_NEIRBORNGHT_2 = 0.1;

        private const string PlateSizeInTop = "Размер номера вверху кадра";
        private const string PlateSizeInBottom = "Размер номера внизу кадра";

        /// <summary>
        /// Shared empty result, returned whenever localization yields nothing.
        /// </summary>
        private static readonly PlateLocateZone[] NoZones = new PlateLocateZone[0];

        private readonly int[] _histogram = new int[HIST_SIZE];

        /// <summary>
        /// _width always equals _frameWidth. _height is the frame height minus both ignored
        /// margins, and it is the row count of every buffer below.
        /// </summary>
        private int _frameWidth;
        private int _frameHeight;
        private int _width;
        private int _height;

        /// <summary>
        /// Strip geometry set by InitializeArray; the last strip may be narrower than _columnWidth.
        /// </summary>
        private int _columnCount;
        private int _columnWidth;

        private int _maxPlateWidthTInternal;
        private int _maxPlateWidthBInternal;

        /// <summary>
        /// Places the RefineSquare window; for ColsPerPlate 5 it is (int)3.5 = 3.
        /// </summary>
        private int _halfCols;

        /// <summary>
        /// _gradient holds the signed horizontal gradient of the analysed rows and _gradientImage
        /// its 0..255 stretch. _columns holds one profile per strip, with one value per analysed
        /// row.
        /// </summary>
        private EffectiveArray<byte> _gradientImage;
        private EffectiveArray<short> _gradient;
        private double[][] _columns;

        /// <summary>
        /// Holds, per strip, every band that survived GetMarks in row order, before the cut to
        /// MinimumQuantityThreshold. It is rebuilt on each call and searched by GetColPos.
        /// </summary>
        private List<Extremum>[] _candsNotCutted;

        private readonly PlaHelper.DecSortBySquareComparer _dss = new PlaHelper.DecSortBySquareComparer();

        public override string Name
        {
            get { return "Локализация номера"; }
        }

        public override string Description
        {
            get { return "Градиентный алгоритм локализации номера"; }
        }

        /// <summary>
        /// Rows skipped at the top; MakePlates adds this back so that output rectangles use frame
        /// rows.
        /// </summary>
        [Setting(
            "Сверху",
            0, 0, 2147483647,
            "Число необрабатываемых строк сверху",
            CategoryName = "Количество игнорируемых строк")]
        [UpDownSettingControl]
        [ConfigurationParameter]
        public int TopIgnoreLines { get; set; }

        /// <summary>
        /// Rows skipped at the bottom; together with TopIgnoreLines they must leave at least one
        /// row, or InitializeArray throws.
        /// </summary>
        [Setting(
            "Cнизу",
            0, 0, 2147483647,
            "Число необрабатываемых строк снизу",
            CategoryName = "Количество игнорируемых строк")]
        [UpDownSettingControl]
        [ConfigurationParameter]
        public int BottomIgnoreLines { get; set; }

        /// <summary>
        /// The eight size settings are interpolated linearly in GetPlateSize, from the Top value at
        /// y 0 to the Bottom value at y equal to the analysed height.
        /// </summary>
        [Setting(
            "Минимальная ширина",
            50, 30, 1000,
            "Минимальная ширина номера вверху кадра в пикселах",
            CategoryName = PlateSizeInTop)]
        [ConfigurationParameter]
        public int PlateMinWidthTop { get; set; }

        [Setting(
            "Минимальная высота",
            25, 3, 100,
            "Минимальная высота номера вверху кадра",
            CategoryName = PlateSizeInTop)]
        [ConfigurationParameter]
        public int PlateMinHeightTop { get; set; }

        [Setting(
            "Максимальная ширина",
            250, 30, 1000,
            "Максимальная ширина номера вверху кадра в пикселах",
            CategoryName = PlateSizeInTop)]
        [ConfigurationParameter]
        public int PlateMaxWidthTop { get; set; }

        [Setting(
            "Максимальная высота",
            35, 3, 100,
            "Максимальная высота номера вверху кадра в пикселах",
            CategoryName = PlateSizeInTop)]
        [ConfigurationParameter]
        public int PlateMaxHeightTop { get; set; }

        [Setting(
            "Минимальная ширина",
            50, 30, 1000,
            "Минимальная ширина номера внизу кадра в пикселах",
            CategoryName = PlateSizeInBottom)]
        [ConfigurationParameter]
        public int PlateMinWidthBottom { get; set; }

        [Setting(
            "Минимальная высота",
            25, 3, 100,
            "Минимальная высота номера внизу кадра в пикселах",
            CategoryName = PlateSizeInBottom)]
        [ConfigurationParameter]
        public int PlateMinHeightBottom { get; set; }

        [Setting(
            "Максимальная ширина",
            250, 30, 1000,
            "Максимальная ширина номера внизу кадра в пикселах",
            CategoryName = PlateSizeInBottom)]
        [ConfigurationParameter]
        public int PlateMaxWidthBottom { get; set; }

        [Setting(
            "Максимальная высота",
            35, 3, 100,
            "Максимальная высота номера внизу кадра в пикселах",
            CategoryName = PlateSizeInBottom)]
        [ConfigurationParameter]
        public int PlateMaxHeightBottom { get; set; }

        /// <summary>
        /// Upper bound on zones returned per call; PrecizeCands stops earlier when no nonzero
        /// candidate is left.
        /// </summary>
        [Setting(
            "Максимальное число зон",
            3, 1, 100,
            "Число отбираемых областей локализации на каждом кадре")]
        [ConfigurationParameter]
        public int PlatesNeeded { get; set; }

        /// <summary>
        /// This and the next setting are fractions of the interior pixel count that CutTails
        /// removes from the low and high ends of the histogram.
        /// </summary>
        [Setting(
            "Нижний порог гистограммы",
            0.1, 0.0, 1.0,
            "Доля неинформативных данных в нижней части гистограммы горизонтального градиента",
            Advanced = true,
            Step = 0.01)]
        [ConfigurationParameter]
        public double LowerLimitSquareHistorgram { get; set; }

        [Setting(
            "Верхний порог гистограммы",
            0.05, 0.0, 1.0,
            "Доля неинформативных данных в верхней части гистограммы горизонтального градиента",
            Advanced = true,
            Step = 0.01)]
        [ConfigurationParameter]
        public double UpperLimitSquareHistorgram { get; set; }

        /// <summary>
        /// Number of candidate slots per strip; it is also the stride of the flat candidate arrays.
        /// </summary>
        [Setting(
            "Порог на число минимумов",
            3, 1, 100,
            "Порог на число минимумов, фиксируемых в каждом столбце",
            Advanced = true)]
        [ConfigurationParameter]
        public int MinimumQuantityThreshold { get; set; }

        /// <summary>
        /// Divides the average expanded maximum width to give the strip width, and sets the window
        /// size in GetColPos and RefineSquare.
        /// </summary>
        [Setting(
            "Число столбцов в номере",
            5, 1, 100,
            "Среднее число столбцов в номере",
            Advanced = true)]
        [ConfigurationParameter]
        public int ColsPerPlate { get; set; }

        [Setting(
            "Число столбцов-соседей",
            2, 0, 10,
            "Сколько столбцов влево и вправо анализировать для отсева кандидатов в столбцах",
            Advanced = true)]
        [ConfigurationParameter]
        public int ElimWeakCandsNeighbCnt { get; set; }

        [Setting(
            "Число итераций",
            7, 1, 10,
            "Число итераций для перерасчёта площадей кандидатов в процессе их уточнения",
            Advanced = true)]
        [ConfigurationParameter]
        public int SquareIterations { get; set; }

        /// <summary>
        /// A band's Square must exceed this value to become a candidate.
        /// </summary>
        [Setting(
            "Порог площади",
            30.0, 0.0, 200.0,
            "Порог на площадь между прямой соединяющей минимумы",
            Advanced = true,
            Step = 0.1)]
        [ConfigurationParameter]
        public double MinSquareThreshold { get; set; }

        [Setting(
            "Коэффициент расширения зоны",
            1.0, 1.0, 2.0,
            "Коэффициент расширения колонок относительно максимальной ширины номера",
            Advanced = true,
            Step = 0.1)]
        [ConfigurationParameter]
        public double ExpandColumnWidth { get; set; }

        public PlateLocalizationAlg()
        {
            SetDefault();
        }

        /// <summary>
        /// Each stage feeds the next and needs the buffers sized by InitializeArray. A null matrix
        /// is rejected first, and an inactive algorithm returns no zones before the empty-matrix
        /// check.
        /// </summary>
        public PlateLocateZone[] Process(Matrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            if (!Active)
            {
                return NoZones;
            }

            if (matrix.IsEmpty)
            {
                throw new ArgumentException("Matrix is empty", nameof(matrix));
            }

            if (!InitializeArray(matrix))
            {
                return NoZones;
            }

            if (!HorizGradient(matrix))
            {
                return NoZones;
            }

            MakeColumns(_columns, _columnWidth);

            var mins = SearchCands(_columns);
            if (!mins.Any())
            {
                return NoZones;
            }

            var cands = EliminateWeakestCands(mins);
            if (!cands.Any())
            {
                return NoZones;
            }

            // PrecizeCands zeroes the picked entries in cands, while MakePlates reads the
            // untouched mins at the same flat index.
            var precizeCands = PrecizeCands(mins, cands);
            if (!precizeCands.Any())
            {
                return NoZones;
            }

            return MakePlates(mins, precizeCands);
        }

        /// <summary>
        /// Recomputes the maximum widths on every call but rebuilds buffers only when the analysed
        /// geometry changes. _candsNotCutted is always recreated.
        /// </summary>
        private bool InitializeArray(IMatrix matrix)
        {
            _maxPlateWidthTInternal = (int)(ExpandColumnWidth * PlateMaxWidthTop);
            _maxPlateWidthBInternal = (int)(ExpandColumnWidth * PlateMaxWidthBottom);

            // Uses the stored frame height, so changing TopIgnoreLines or BottomIgnoreLines alone
            // also triggers a rebuild.
            var currentHeight = _frameHeight - (TopIgnoreLines + BottomIgnoreLines);

            if (matrix.Width != _frameWidth || matrix.Height != _frameHeight || currentHeight != _height)
            {
                var height = matrix.Height - (TopIgnoreLines + BottomIgnoreLines);
                if (height <= 0)
                {
                    throw new ArgumentException(
                        "Image height is less than ignore lines from above and below.", 
                        nameof(matrix));
                }

                _width = _frameWidth = matrix.Width;
                _frameHeight = matrix.Height;
                _height = height;

                // Example: maximum widths of 250 and 250 with ColsPerPlate 5 give 250 / 5 = 50. A
                // width of 720 then holds 14 full strips plus a 20-pixel one, making 15 columns.
                _columnWidth = Math.Min(_width, (_maxPlateWidthTInternal + _maxPlateWidthBInternal) / 2 / ColsPerPlate);
                if (_columnWidth == 0)
                {
                    _columnWidth = 1;
                }

                _columnCount = _width / _columnWidth;
                if ((_width % _columnWidth) != 0)
                {
                    ++_columnCount;
                }

                if (_columnCount == 0)
                {
                    return false;
                }

                _columns = new double[_columnCount][];
                for (int nColumn = 0; nColumn < _columns.Length; nColumn++)
                {
                    _columns[nColumn] = new double[_height];
                }

                _halfCols = (int)(ColsPerPlate / 2.0 + 1.0);

                int pixels = _width * _height;
                _gradient.Reallocate(pixels);
                _gradientImage.Reallocate(pixels);
            }

            _candsNotCutted = new List<Extremum>[_columnCount];
            for (int i = 0; i < _candsNotCutted.Length; i++)
            {
                _candsNotCutted[i] = new List<Extremum>();
            }

            return true;
        }

        /// <summary>
        /// Returns false when the histogram tails leave no range to stretch.
        /// </summary>
        private bool HorizGradient(Matrix matrix)
        {
            Array.Clear(_gradient.Data, 0, _gradient.Count);

            // Equal lengths mean no rows are ignored, so the gradient is written straight into the
            // buffer. Otherwise the whole frame is computed and only rows from TopIgnoreLines
            // onward are copied.
            if (matrix.Data.Length == _gradient.Count)
            {
                Gradient.Horizontal(matrix, _gradient.Data);
            }
            else
            {
                var temp = new short[matrix.Data.Length];
                Gradient.Horizontal(matrix, temp);

                int start = TopIgnoreLines * _width;
                Array.Copy(temp, start, _gradient.Data, 0, _gradient.Count);
            }

            CalcHistogram();

            var isInterval = CutTails();
            int min = isInterval.Item1;
            int max = isInterval.Item2;

            if (max <= min)
            {
                return false;
            }

            PlaHelper.Contrast(min, max, _gradient, _gradientImage);
            return true;
        }

        /// <summary>
        /// Returns the first bin past the lower tail and the last bin before the upper tail.
        /// Example: 10000 interior pixels with a lower limit of 0.1 give a threshold of 1000. If
        /// bins 0 and 1 hold 600 and 500, both are absorbed and the low bound is 2.
        /// </summary>
        private Tuple<int, int> CutTails()
        {
            int squareWithoutMargins = (_width - 2) * (_height - 2);

            double lowerThreshold = squareWithoutMargins * LowerLimitSquareHistorgram;
            var min = 0;
            var i = 0;
            while (min < lowerThreshold && i < _histogram.Length)
            {
                min += _histogram[i++];
            }

            var max = 0;
            var j = _histogram.Length - 1;
            var upperThreshold = squareWithoutMargins * UpperLimitSquareHistorgram;
            while (max < upperThreshold && j >= 0)
            {
                max += _histogram[j--];
            }

            return Tuple.Create(i, j);
        }

        /// <summary>
        /// Counts every pixel except those in the first and last rows.
        /// </summary>
        private void CalcHistogram()
        {
            Array.Clear(_histogram, 0, _histogram.Length);

            var grad = _gradient.Data;

            for (int i = _width; i < _gradient.Count - _width; i++)
            {
                _histogram[grad[i]]++;
            }

            // Removes the left and right border pixels of the interior rows, 2 * (height - 2) of
            // them, from bin 0, which presumes their gradient is 0.
            _histogram[0] -= 2 * _height - 4;
        }

        /// <summary>
        /// Each row value is the mean gradient byte across the strip. With width 720 and strips of
        /// 50, the last strip covers pixels 700 to 719 and averages 20 of them.
        /// </summary>
        private void MakeColumns(double[][] columns, int columnWidth)
        {
            int left = 0;
            int right = left + columnWidth - 1;
            var gradient = _gradientImage;
            for(int i=0; i < columns.Length; i++)
            {
                var col = columns[i];

                if (right >= _width) 
                {
                    right = _width - 1;
                }

                var calcWidth = right - left + 1;

                for (int nY = 0; nY < col.Length; nY++)
                {
                    var p = nY * _width + left;
                    var gAverage = gradient.Data.Average(p, calcWidth);
                    col[nY] = Math.Min(gAverage, 255.0);
                }

                left += calcWidth;
                right += calcWidth;
            }
        }

        /// <summary>
        /// For each strip, pairs each minimum with a later one whose inclusive distance fits the
        /// plate height range for its row, keeping the pair with the largest Square above
        /// MinSquareThreshold. GetMarks then drops overlapping weaker pairs, and the survivors go
        /// to _candsNotCutted. The strongest MinimumQuantityThreshold pairs are emitted, padded
        /// with Extremum.Zero so that strip i fills slots i*M to i*M+M-1.
        /// </summary>
        private Extremum[] SearchCands(double[][] columns)
        {
            List<Extremum> cands = new List<Extremum>();

            for (int i = 0; i < columns.Length; i++)
            {
                int actualNumCands = 0;
                var column = columns[i];
                Extremum[] mins = PlaHelper.FindMinimums(column);

                for (int j = 0; j < mins.Length; j++)
                {
                    int k = 1;     
                    double minSquareByZone = MinSquareThreshold;
                    var y1Index = mins[j].Min1;
                    var minPlateHeight = GetMinPlateHeight(y1Index);
                    var maxPlateHeight = GetMaxPlateHeight(y1Index);
                    // Entries after j are still raw minima here, because entries are rewritten in
                    // increasing j. Example: y1 100 with heights 25 to 35 accepts minima at rows
                    // 124 to 134.
                    while ((j + k < mins.Length) && (mins[j + k].Min1 - y1Index + 1) <= maxPlateHeight)
                    {
                        if ((mins[j + k].Min1 - y1Index + 1) >= minPlateHeight)
                        {
                            var square = PlaHelper.Square(column, y1Index, mins[j + k].Min1);
                            if (square > minSquareByZone)
                            {
                                minSquareByZone = square;
                                mins[j] = new Extremum(
                                    mins[j].Min1,
                                    mins[j + k].Min1,
                                    minSquareByZone);
                            }
                        }

                        k++;
                    }
                    // FindMinimums never reports row 0, so a Min2 of 0 means no partner was found.
                    if (mins[j].Min2 == 0)
                    {
                        mins[j] = Extremum.Zero;
                    }
                }


                var marks = PlaHelper.GetMarks(mins);
                var listCandsNotCutted = _candsNotCutted[i];
                for (int j = 0; j < mins.Length; j++)
                {
                    if (!marks[j])
                    {
                        mins[j] = Extremum.Zero;
                    }
                    else if(!mins[j].IsZero)
                    {
                        listCandsNotCutted.Add(mins[j]);
                    }
                }

                // The break below relies on zero entries sorting after every kept pair.
                Array.Sort(mins, _dss);

                for (int j = 0; j < mins.Length; j++)
                {
                    if (mins[j].IsZero)
                    {
                        break;
                    }

                    if (actualNumCands < MinimumQuantityThreshold)
                    {
                        cands.Add(mins[j]);
                        actualNumCands++;
                    }
                    else
                    {
                        break;
                    }
                }

                while (actualNumCands < MinimumQuantityThreshold)
                {
                    cands.Add(Extremum.Zero);
                    actualNumCands++;
                }
            }

            return cands.ToArray();
        }

        /// <summary>
        /// Compares each nonzero slot with every other nonzero slot in its own strip and in
        /// ElimWeakCandsNeighbCnt strips on either side. Where two bands share at least two rows,
        /// the one with the smaller Square is zeroed in the copy. Reads come from the unmodified
        /// input, so a band already removed can still remove others.
        /// </summary>
        private Extremum[] EliminateWeakestCands(Extremum[] extremums)
        {
            var reducedMins = new Extremum[extremums.Length];
            Array.Copy(extremums, reducedMins, extremums.Length);

            for (int i = 0; i <_columnCount; i++)
            {
                int s = Math.Max(i - ElimWeakCandsNeighbCnt, 0);
                int f = Math.Min(i + ElimWeakCandsNeighbCnt, _columnCount - 1);

                for (var j = 0; j < MinimumQuantityThreshold; j++)
                {
                    var index1 = i * MinimumQuantityThreshold + j;
                    var cand = extremums[index1];
                    if (cand.IsZero)
                    {
                        continue;
                    }

                    for (int k = s; k <= f; k++)
                    {
                        for (int n = 0; n < MinimumQuantityThreshold; n++)
                        {
                            int index2 = k * MinimumQuantityThreshold + n;
                            if (index1 == index2)
                            {
                                continue;
                            }

                            var candNeighbor = extremums[index2];
                            if (candNeighbor.IsZero)
                            {
                                continue;
                            }

                            if (cand.Square == candNeighbor.Square)
                            {
                                continue;
                            }

                            var maxMin = Math.Max(cand.Min1, candNeighbor.Min1);
                            var minMin = Math.Min(cand.Min2, candNeighbor.Min2);

                            if (minMin > maxMin)
                            {
                                reducedMins[cand.Square < candNeighbor.Square ? index1 : index2] = Extremum.Zero;
                            }
                        }
                    }
                }
            }

            return reducedMins;
        }

        /// <summary>
        /// Repeatedly takes the slot with the largest Square, stops at a zero slot, and zeroes the
        /// pick so the next pass finds the next strongest.
        /// </summary>
        private Cands[] PrecizeCands(Extremum[] mins, Extremum[] cands)
        {

            List<Cands> cand = new List<Cands>(PlatesNeeded);
            for (int i = 0; i < PlatesNeeded; i++)
            {
                var maxIndex = cands.MaxIndex(extremum => extremum.Square);
                if (cands[maxIndex].IsZero)
                {
                    break;
                }

                cands[maxIndex] = Extremum.Zero;

                var colPos = GetColPos(maxIndex, mins);
                cand.Add(new Cands(maxIndex, colPos));
            }

            return cand.ToArray();
        }

        /// <summary>
        /// Scores each uncut band in the nearby strips by Square times overlapping rows divided by
        /// the candidate's height, then smooths the scores with RefineSquare. Returns the strongest
        /// strip's position minus the candidate's own position. Example: M 3, ColsPerPlate 5 and
        /// cnd 31 place the candidate in strip 10 and search strips 6 to 14.
        /// </summary>
        private int GetColPos(int cnd, Extremum[] cands)
        {
            int startColStatistics = MinimumQuantityThreshold * (cnd / MinimumQuantityThreshold - ColsPerPlate + 1);
            int searchCount = (ColsPerPlate * 2 - 1) * MinimumQuantityThreshold;
            // Near the left edge the window shrinks: strip 2 with ColsPerPlate 5 gives a start of
            // -6, so only strips 0 to 6 are searched.
            if (startColStatistics < 0)
            {
                searchCount += startColStatistics;
                startColStatistics = 0;
            }

            if ((startColStatistics + searchCount) > cands.Length)
            {
                searchCount = cands.Length - startColStatistics;
            }

            var cand = cands[cnd];

            double height = cand.Min2 - cand.Min1 + 1;

            var searchColumnsStart = startColStatistics / MinimumQuantityThreshold;
            var searchColumnsEnd = (startColStatistics + searchCount) / MinimumQuantityThreshold;
            if (searchColumnsEnd > _columnCount)
            {
                searchColumnsEnd = _columnCount;
            }

            var posStartCand = -1;

            List<Extremum> searchColumns = new List<Extremum>();
            for (var i1 = searchColumnsStart; i1 < searchColumnsEnd; i1++)
            {
                var maxCand = Extremum.Zero;
                double maxResult = 0;
                foreach (var currentCand in _candsNotCutted[i1])
                {
                    var crossingPixels = PlaHelper.GetCrossingPixels(cand, currentCand);
                    var candResult = currentCand.Square * crossingPixels / height;

                    if ((crossingPixels > 0) && (candResult > maxResult))
                    {
                        maxCand = currentCand;
                        maxResult = candResult;
                    }

                    // Records the position in searchColumns of the strip whose uncut list holds
                    // the candidate; it stays -1 if no strip does.
                    if (currentCand.Equals(cands[cnd]))
                    {
                        posStartCand = searchColumns.Count;
                    }
                }

                searchColumns.Add(new Extremum(maxCand, maxResult));
            }

            var search = searchColumns.ToArray();
            for (int i = 0; i < SquareIterations; i++)
            {
                search = RefineSquare(search);
            }

            // On equal scores the leftmost strip wins.
            int result = 0;
            var maxSquare = double.MinValue;
            for (var i = 0; i < search.Length; i++)
            {
                if (search[i].Square > maxSquare)
                {
                    result = i - posStartCand;
                    maxSquare = search[i].Square;
                }
            }

            return result;
        }

        /// <summary>
        /// Each score becomes a weighted sum over ColsPerPlate entries starting _halfCols - 1
        /// before it. Windows are clipped at both ends. All reads come from the input, so each pass
        /// sees only the previous pass's scores. Example: ColsPerPlate 5 and i 5 sum entries 3 to 7
        /// with weights 0.1, 0.3, 1.0, 0.3, 0.1.
        /// </summary>
        private Extremum[] RefineSquare(Extremum[] input)
        {
            List<Extremum> result = new List<Extremum>(input.Length);

            for (var i = 0; i < input.Length; i++)
            {
                var current = input[i];
                // An entry with either bound at 0 holds no band and passes through unchanged,
                // though it still contributes its score to its neighbours.
                if (0 == current.Min1 || 0 == current.Min2)
                {
                    result.Add(current);
                    continue;
                }
  
                var start = i - (_halfCols - 1);
                int countCols = ColsPerPlate;

                // At the left end the window starts at 0 and holds _halfCols + i entries, for
                // example entries 0 to 2 when i is 0.
                if (i < _halfCols - 1)
                {
                    start = 0;
                    countCols = _halfCols + i;
                }

                if (i > input.Length - _halfCols)
                {
                    countCols = input.Length - i + (_halfCols - 1);
                }

                double area = 0.0;
                var endPoint = Math.Min(start + countCols, input.Length);
                while (start < endPoint)
                {
                    var delta = Math.Abs(i - start);
                    double w = COEF_NEIRBORNGHT_2;
                    if (delta == 1)
                    {
                        w = COEF_NEIRBORNGHT_1;
                    }
                    else if (delta == 0)
                    {
                        w = COEF_NEIRBORNGHT_0;
                    }

                    area += w * input[start].Square;
                    start++;
                }

                result.Add(new Extremum(current, area));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Rows come from the band in mins, shifted back by TopIgnoreLines. The centre column is
        /// the candidate's strip plus Pos, and the width is the expanded maximum interpolated at
        /// the centre row. Weight is the band's unsmoothed Square.
        /// </summary>
        private PlateLocateZone[] MakePlates(Extremum[] mins, Cands[] сands)
        {
            var plates = new List<PlateLocateZone>(сands.Length);

            foreach (var cand in сands)
            {
                var minimum = mins[cand.MinIndex];

                var min1 = minimum.Min1 + TopIgnoreLines;
                if (min1 < 0)
                {
                    min1 = 0;
                }

                var min2 = minimum.Min2 + TopIgnoreLines;
                if (min2 >= _frameHeight)
                {
                    min2 = _frameHeight - 1;
                }

                var yCenter = (min1 + min2) / 2.0;
                var calcPlateWidth = GetPlateSize(yCenter, _maxPlateWidthTInternal, _maxPlateWidthBInternal);

                // Gives the middle pixel of a strip, taking the left middle for even widths: 50
                // gives 24 and 51 gives 25.
                int centerColumn = _columnWidth % 2 == 0
                    ? _columnWidth / 2 - 1
                    : _columnWidth / 2;

                int maxPosition = cand.MinIndex / MinimumQuantityThreshold + cand.Pos;

                int maxX;
                // From the last strip on, the centre is the midpoint of the last strip: 720 pixels
                // in 15 strips of 50 give (720 + 700) / 2 - 1 = 709.
                if (maxPosition < _columnCount - 1)
                {
                    maxX = maxPosition * _columnWidth + centerColumn;
                }
                else
                {
                    maxX = (_frameWidth + _columnWidth * (_columnCount - 1)) / 2 - 1;
                }

                // Splits calcPlateWidth around maxX so the span holds that many pixels before
                // clipping: width 250 at 500 gives 375 to 624.
                var half = calcPlateWidth / 2.0;
                var delta = calcPlateWidth - half - 1.0;

                var left = Math.Max((int)(maxX - half), 0);
                var right = Math.Min((int)(maxX + delta), _frameWidth - 1);

                var minPlateHeight = (int)GetMinPlateHeight(yCenter);
                var maxPlateHeight = (int)GetMaxPlateHeight(yCenter);
                var minPlateWidth = (int)GetMinPlateWidth(yCenter);
                var maxPlateWidth = (int)GetMaxPlateWidth(yCenter);

                // FromLTRB excludes the right and bottom edges, hence the + 1 on the inclusive
                // bounds.
                plates.Add(new PlateLocateZone(
                    Rectangle.FromLTRB(left, min1, right + 1, min2 + 1), 
                    minimum.Square, 
                    minPlateHeight, maxPlateHeight, 
                    minPlateWidth, maxPlateWidth));
            }

            return plates.ToArray();
        }

        /// <summary>
        /// Interpolates linearly from top at y 0 to bottom at y _height, without clamping: top 25,
        /// bottom 35 and height 500 give 30 at y 250.
        /// </summary>
        private double GetPlateSize(double y, int top, int bottom)
        {
            var result = top + y * (bottom - top) / _height;
            return result;
        }

        private double GetMinPlateHeight(double y)
        {
            return GetPlateSize(y, PlateMinHeightTop, PlateMinHeightBottom);
        }

        private double GetMaxPlateHeight(double y)
        {
            return GetPlateSize(y, PlateMaxHeightTop, PlateMaxHeightBottom);
        }

        private double GetMinPlateWidth(double y)
        {
            return GetPlateSize(y, PlateMinWidthTop, PlateMinWidthBottom);
        }

        private double GetMaxPlateWidth(double y)
        {
            return GetPlateSize(y, PlateMaxWidthTop, PlateMaxWidthBottom);
        }

        /// <summary>
        /// MinIndex is the flat slot index into the candidate arrays, and Pos is the strip offset
        /// from GetColPos.
        /// </summary>
        private struct Cands
        {
            public readonly int MinIndex;
            public readonly int Pos;

            public Cands(int minIndex, int pos)
            {
                MinIndex = minIndex;
                Pos = pos;
            }

            public override string ToString()
            {
                var result = $"MinIndex={MinIndex} Pos={Pos}";
                return result;
            }
        }
    }
}
