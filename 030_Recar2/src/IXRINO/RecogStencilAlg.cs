/*
 * Finds and reads plate candidates in a grayscale frame. LocatePlates pre-recognizes symbols over
 * the whole frame with the noise model. It groups symbols that share a row and lie within
 * MaxPlateWidth of each other, then grows each group's centre into a search rectangle. Recognize
 * runs every plate model over every zone: a cached per-model context is prepared, preprocessed and
 * searched for symbol boxes, first in normal and then in inverted colours, and those boxes are
 * matched against the model's stencils. RecoveryPlate turns the matches into variants, which are
 * scored by how well their symbols overlap the boxes and then filtered with IsMatchStencil.
 * Version chooses the standard path or the Lite path, and Lite stores each zone's boxes on its
 * LocalizationZone so that later models reuse them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Modeling;
using Dalledor.Resources;
using Dalledor.Setup;
using Recar2.Algorithms;
using Recar2.Algorithms.Classic;
using Recar2.Models;

namespace Recar2.IXRINO
{
    /// <summary>
    /// Links the algorithm to RecogStencilAlgSettings, whose AlgorithmVersion values are read by
    /// Version and dispatched in Recognize.
    /// </summary>
    [AlgorithmSettings(typeof(RecogStencilAlgSettings))]
    public sealed class RecogStencilAlg : IRecognitionAlgorithm, IDisposable
    {
        /// <summary>
        /// ProcessZoneColor and ProcessZoneColorLite skip stencil matching below this many
        /// pre-recognized symbols. With 3, a zone that yields only two boxes returns no variants.
        /// </summary>
        private const int MinPreRecogSymbols = 3;
        /// <summary>
        /// Read anew on each call, for the noise model in GetNoiseModelProcessor and for
        /// PlateModels in both recognize paths, so a change made by the provider takes effect on
        /// the next frame.
        /// </summary>
        private readonly IModelProvider _modelProvider;
        /// <summary>
        /// Its Weights are fetched into the zone context before every zone is processed, not once
        /// at construction.
        /// </summary>
        private readonly IStencilWeightsProvider _stencilWeightsProvider;
        /// <summary>
        /// Holds one context per model, and the cache object is also the lock that serialises zone
        /// processing. Dispose is the only place it is released.
        /// </summary>
        private readonly RecogZoneContextsCache _contexts;
        private readonly PreProcessAlg _algPreProcess;
        private readonly PreRecogAlg _preRecogAlg;
        private readonly RecoveryPlate _recoveryPlate;
        /// <summary>
        /// One instance is shared by PreRecogAlg and RecoveryPlate, and the Symbol* size properties
        /// write straight into it, so both stages always use the same size limits.
        /// </summary>
        private readonly BWLabelAlg _bwLabelAlg;
        /// <summary>
        /// Created lazily and rebuilt only when the provider's noise model changes; see
        /// GetNoiseModelProcessor.
        /// </summary>
        private ModelProcessor _noiseModelProcessor;

        private static readonly ILog Log = LogManager.GetLog(typeof (RecogStencilAlg));

        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.RecogStencil.RecogStencilAlg");

        #region Параметры

        /// <summary>
        /// Brightness step given to ProcessLocSymbols when the whole frame is scanned in
        /// LocatePlates. Zone-level scans use RecognitionBrightStep instead.
        /// </summary>
        public int LocalizationBrightStep { get; set; }

        /// <summary>
        /// Определяет, возвращать ли первый найденный номер, если пытаться распознать номера для других моделей запрещено.
        /// </summary>
        public bool FirstGoodModelOut { get; set; }

        /// <summary>
        /// Определяет, как алгоритм ищет номер в зоне локализации.
        /// </summary>
        public ZoneSearchMethod ZoneSearchMethod { get; set; }

        /// <summary>
        /// Минимальная ширина номера в пикселях.
        /// </summary>
        public int MinPlateWidth { get; set; }

        /// <summary>
        /// Минимальная высота номера в пикселях.
        /// </summary>
        public int MinPlateHeight { get; set; }

        /// <summary>
        /// Максимальная ширина номера в пикселях.
        /// </summary>
        public int MaxPlateWidth { get; set; }

        /// <summary>
        /// Максимальная высота номера в пикселях.
        /// </summary>
        public int MaxPlateHeight { get; set; }

        /// <summary>
        /// Минимальная ширина символа в пикселях.
        /// </summary>
        public int SymbolMinWidth
        {
            // No backing field: the value lives on the shared BWLabelAlg, and the other Symbol*
            // properties below work the same way.
            get { return _bwLabelAlg.SymbolMinWidth; }
            set { _bwLabelAlg.SymbolMinWidth = value; } 
        }

        /// <summary>
        /// Максимальная ширина символа в пикселях.
        /// </summary>
        public int SymbolMaxWidth
        {
            get { return _bwLabelAlg.SymbolMaxWidth; }
            set { _bwLabelAlg.SymbolMaxWidth = value; }
        }

        /// <summary>
        /// Минимальная высота символа в пикселях.
        /// </summary>
        public int SymbolMinHeight
        {
            get { return _bwLabelAlg.SymbolMinHeight; }
            set { _bwLabelAlg.SymbolMinHeight = value; }
        }

        /// <summary>
        /// Максимальная высота символа в пикселях.
        /// </summary>
        public int SymbolMaxHeight
        {
            get { return _bwLabelAlg.SymbolMaxHeight; }
            set { _bwLabelAlg.SymbolMaxHeight = value; }
        }

        /// <summary>
        /// Минимальная площадь символа в пикселях квадратных.
        /// </summary>
        public int SymbolMinSquare
        {
            get { return _bwLabelAlg.SymbolMinSquare; }
            set { _bwLabelAlg.SymbolMinSquare = value; }
        }

        /// <summary>
        /// Максимальная площадь символа в пикселях квадратных.
        /// </summary>
        public int SymbolMaxSquare
        {
            get { return _bwLabelAlg.SymbolMaxSquare; }
            set { _bwLabelAlg.SymbolMaxSquare = value; }
        }

        /// <summary>
        /// Минимальное число символов для корректного распознавания (при распознавании с применением трафаретов)
        /// </summary>
        public int MinAllowRecogSymbolCount { get; set; }

        /// <summary>
        /// Максимальное число символов, не подпадающих под трафареты (варианты, превысившие это значение, игнорируются)
        /// </summary>
        public int MaxAllowUnrecogSymbolCount { get; set; }

        /// <summary>
        /// Минимальная вероятность корректного распознавания символа, не попавшего в трафаретную зону, для рассмотрения
        /// данного символа внутри зоны номера
        /// </summary>
        public double SymbolRecogMinProbability { get; set; }

        /// <summary>
        /// Multiplier of a symbol's width that gives the horizontal edge tolerance in
        /// CalculateMatchingSymbolsCount; it is also passed to SymbolStatement.Process. With 0.3
        /// and a 10 px wide symbol, edges may differ by up to 3 px.
        /// </summary>
        public double SegmKDX { get; set; }

        /// <summary>
        /// Vertical counterpart of SegmKDX, applied to symbol height. With 0.2 and a 20 px tall
        /// symbol, top and bottom may differ by up to 4 px.
        /// </summary>
        public double SegmKDY { get; set; }

        /// <summary>
        /// Обрабатывать ли символ, не входящий в трафаретную зону
        /// </summary>
        public bool ReplaceStencilSymbPosition { get; set; }

        /// <summary>
        /// Порог для сравнения пересечения символов
        /// </summary>
        public double ThSymbolsIntersection { get; set; }

        /// <summary>
        /// Brightness step for the zone-level scans in SearchCoordSymbols and
        /// FindAndPreRecogSymbols.
        /// </summary>
        public int RecognitionBrightStep { get; set; }

        /// <summary>
        /// Использовать ли применение неросети для распознавания 
        /// более точного на увеличенном с добавлением символов в начале и конце изображении.
        /// </summary>
        /// <value>
        ///   <c>true</c> если использовать; иначе, <c>false</c>.
        /// </value>
        public bool RecognTryRecoveryPlateNeuro { get; set; }


        /// <summary>
        /// Осуществляет пересчёт минимальных и максимальных размеров символа (ширина, высота, площадь) на основе
        /// размеров номера
        /// </summary>
        public void RecalcSymbolParameters()
        {
            // s is the mean of the minimum and maximum plate heights divided by 15. Example:
            // heights 20 and 40 give s = 2, so square 16..280, height 10..26 and width 6..18, with
            // each result truncated by the int casts. The method has to be called again after the
            // plate heights change, or the symbol limits keep their old values.
            double s = (double)(MinPlateHeight + MaxPlateHeight) / 30;
            SymbolMinSquare = (int)(4 * s * s);
            SymbolMaxSquare = (int)(70 * s * s);
            SymbolMinHeight = (int)(5 * s);
            SymbolMaxHeight = (int)(13 * s);
            SymbolMinWidth = (int)(3 * s);
            SymbolMaxWidth = (int)(9 * s);
        }

        #endregion Параметры

        public IReadOnlyCollection<SRVariant> Recognize(Matrix matrix, IReadOnlyCollection<Rectangle> localizationZones)
        {
            // Base and PreLocalization run the same standard path, and only Lite differs. Any
            // other value throws.
            switch (Version)
            {
                case RecogStencilAlgSettings.AlgorithmVersion.Base:
                    return RecognizeStandard(matrix, localizationZones);
                case RecogStencilAlgSettings.AlgorithmVersion.PreLocalization:
                    return RecognizeStandard(matrix, localizationZones);
                case RecogStencilAlgSettings.AlgorithmVersion.Lite:
                    return RecognizeLite(matrix, localizationZones);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// LocatePlates copies each frame into this reused buffer and hands the buffer, not the
        /// caller's matrix, to ProcessLocSymbols.
        /// </summary>
        private readonly Matrix _locSymbolMatrix = new Matrix();

        /// <summary>
        /// Поиск координат окаймляющих символов
        /// </summary>
        private void SearchCoordSymbols(RecogZoneContext context)
        {
            // Lite path only. It finds symbol boxes without classifying them, so only
            // PreRecogSymbolCoords is filled here and PreRecogSymbols is left as it is.
            Verify.State.IsNotDisposed(this, IsDisposed);

            ModelProcessor noiseModelProcessor = GetNoiseModelProcessor();
            PreRecogSymbol[] locSymbols = _preRecogAlg.ProcessLocSymbols(context.ZoneMatrix, noiseModelProcessor,
                context.MinZoneBrightness, context.MaxZoneBrightness, RecognitionBrightStep);
            // The returned boxes are relative to the zone. Adding the zone's Left+1 and Top+1
            // moves them into frame coordinates, the same as in FindAndPreRecogSymbols. Example:
            // zone Left 100 and box Left 5 give X = 106.
            int offsetX = context.LocZone.Left + 1, offsetY = context.LocZone.Top + 1;
            context.PreRecogSymbolCoords = Array.ConvertAll(locSymbols,
                prs =>
                new Rectangle(offsetX + prs.Left, offsetY + prs.Top, prs.Right - prs.Left,
                    prs.Bottom - prs.Top));
        }

        #region Настройка

        public IReadOnlyList<ISetupControl> CreateSetupControls(VideoChannelMode mode)
        {
            // TryCreate can return null, and then no controls are offered.
            AlgorithmSettingsControl setupControl = AlgorithmSettingsControl.TryCreate(this, mode);
            if (setupControl != null)
            {
                setupControl.Text = Locale.Current.GetString(
                    LocalizationScope + "AlgorithmSettingsControlText");
                setupControl.Width = 400;
                // Fixed pixel size of the settings panel; the label area is pinned to 400 px
                // instead of being sized automatically.
                setupControl.Height = 615;//+115 за счет пресетов было 500
                setupControl.AutoSizeLabelWidth = false;
                setupControl.SetLabelAreaWidth(400);
                return new ISetupControl[] { setupControl };
            }
            return new ISetupControl[0];
        }

        #endregion Настройка

        public RecogStencilAlgSettings.AlgorithmVersion Version { get; set; }

        public IReadOnlyCollection<Rectangle> LocatePlates(Matrix matrix)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            byte rMax;
            byte rMin;
            // The frame's darkest and brightest values set the brightness range that
            // ProcessLocSymbols steps through using LocalizationBrightStep.
            Analyzing.MinMax(matrix, out rMin, out rMax);
            ModelProcessor noiseModel = GetNoiseModelProcessor();
            matrix.CopyTo(_locSymbolMatrix);
            PreRecogSymbol[] locSymbols = _preRecogAlg.ProcessLocSymbols(_locSymbolMatrix, noiseModel, rMin, rMax,
                LocalizationBrightStep);
            // Zones come back ordered from the largest symbol group to the smallest, and that
            // order is the zone index used later by Recognize.
            return CalcLocalizedZones(locSymbols, matrix.Width, matrix.Height);
        }

        private ModelProcessor GetNoiseModelProcessor()
        {
            Model noiseModelData = _modelProvider.NoiseModelData;
            // A new processor is built when none exists yet or when its Model is not the
            // provider's current NoiseModelData; otherwise the cached one is reused.
            if (_noiseModelProcessor == null || _noiseModelProcessor.Model != noiseModelData)
            {
                _noiseModelProcessor = new ModelProcessor(noiseModelData);
            }
            return _noiseModelProcessor;
        }

        private IReadOnlyCollection<Rectangle> CalcLocalizedZones(PreRecogSymbol[] symbols,
                                                                  int frameWidth, int frameHeight)
        {
            // Column 1 holds each symbol's group id, where 0 means no group yet. Column 0 counts
            // the symbols that matched symbol i.
            var symbGroup = new int[symbols.Length, 2];
            var localizationZones = new Dictionary<int, HashSet<int>>();
            // With zero or one symbol no group is formed, so the method returns an empty array.
            if (symbols.Length > 1)
            {
                int maxWidth = MaxPlateWidth;
                int groupCnt = 0;
                for (int i = 0; i < symbols.Length; i++)
                {
                    HashSet<int> lz;
                    // A symbol that no earlier symbol has pulled in starts a new group and becomes
                    // its seed.
                    if (symbGroup[i, 1] == 0)
                    {
                        groupCnt++;
                        symbGroup[i, 1] = groupCnt;
                        if (!localizationZones.TryGetValue(groupCnt, out lz))
                        {
                            lz = new HashSet<int>();
                            localizationZones.Add(groupCnt, lz);
                        }
                    }
                    else
                    {
                        lz = localizationZones[symbGroup[i, 1]];
                    }
                    // Half the seed's height is the vertical tolerance. Example: seed Top 50 and
                    // height 20 accept Tops from 40 to 60.
                    var packetPix = (symbols[i].Bottom - symbols[i].Top) / 2;
                    // j starts at i, so the seed always joins its own set. A later match
                    // overwrites symbGroup[j,1], but the index stays in any set it was added to
                    // before.
                    for (int j = i; j < symbols.Length; j++)
                    {
                        // Candidates must have a Top close to the seed's Top and a Right edge
                        // within MaxPlateWidth of the seed's Right edge, in either direction.
                        if ((symbols[j].Top <= symbols[i].Top + packetPix) &&
                            (symbols[j].Top >= symbols[i].Top - packetPix) &&
                            (symbols[j].Right <= symbols[i].Right + maxWidth) &&
                            (symbols[j].Right >= symbols[i].Right - maxWidth))
                        {
                            lz.Add(j);
                            symbGroup[i, 0]++;
                            symbGroup[j, 1] = symbGroup[i, 1];
                        }
                    }
                }
            }

            var outRects = new Rectangle[localizationZones.Values.Count];
            int count = 0;
            // Larger sets are emitted first, so zones backed by more symbols are tried first and
            // get lower zone numbers.
            foreach (HashSet<int> lz in localizationZones.Values.OrderByDescending(z => z.Count))
            {
                int xC = 0, yC = 0;
                foreach (int index in lz)
                {
                    // The group centre is the integer mean of each symbol's AverageX and of its
                    // vertical midpoint (Top plus half the height).
                    xC += (int)symbols[index].AverageX;
                    var packet = (symbols[index].Bottom - symbols[index].Top) / 2;
                    yC += symbols[index].Top + packet;
                }
                xC /= lz.Count;
                yC /= lz.Count;
                // The rectangle is centred on the group and spans 2/1.5 of the maximum plate size.
                // Example: centre (500,200) with MaxPlateWidth 300 and MaxPlateHeight 60 gives x
                // 300, y 160, width 400, height 80.
                var x = (int)(xC - MaxPlateWidth / 1.5);
                var y = (int)(yC - MaxPlateHeight / 1.5);
                // The origin is clamped to at least 1. Width and height are then cut so the
                // rectangle ends at the frame edge.
                if (x < 1) x = 1;
                if (y < 1) y = 1;
                var height = (int)(2 * MaxPlateHeight / 1.5);
                var width = (int)(2 * MaxPlateWidth / 1.5);
                if (y + height > frameHeight) height = frameHeight - y;
                if (x + width > frameWidth) width = frameWidth - x;
                outRects[count++] = new Rectangle(x, y, width, height);
            }
            return outRects;
        }

        #region Реализация методов интерфейса IRecognitionAlgorithm

        internal RecogStencilAlg(IModelProvider modelProvider, IStencilWeightsProvider stencilWeightsProvider)
        {
            // Both providers are required, and the constructor throws if either is null.
            Verify.Argument.IsNotNull(modelProvider, "modelProvider");
            Verify.Argument.IsNotNull(stencilWeightsProvider, "stencilWeightsProvider");
            _modelProvider = modelProvider;
            _stencilWeightsProvider = stencilWeightsProvider;

            _contexts = new RecogZoneContextsCache();
            _bwLabelAlg = new BWLabelAlg();
            _algPreProcess = new PreProcessAlg();
            _preRecogAlg = new PreRecogAlg(_bwLabelAlg);
            // Both stages receive the same BWLabelAlg, which is why the Symbol* properties reach
            // both of them.
            _recoveryPlate = new RecoveryPlate(_bwLabelAlg);
        }

        #region Реализация интерфейса IDisposable

        public void Dispose()
        {
            // Calling Dispose twice is harmless. After it, LocatePlates and both recognize paths
            // throw through Verify.State.
            if (!IsDisposed)
            {
                _contexts.Dispose();
                IsDisposed = true;
            }
        }

        public bool IsDisposed { get; private set; }

        #endregion

        private IReadOnlyCollection<SRVariant> RecognizeStandard(Matrix matrix, IReadOnlyCollection<Rectangle> localizationZones)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            // No zones means no variants, and no model is touched.
            if (!localizationZones.Any())
                return SRVariant.NoVariants;

            var variants = new List<SRVariant>();
            // Models form the outer loop and zones the inner one. The zone number is the zone's
            // position in the input collection and starts again from 0 for each model.
            foreach (var model in _modelProvider.PlateModels)
            {
                if (model == null)
                    continue;

                int localizationZoneNum = 0;
                foreach (var localizationZone in localizationZones)
                {
                    IReadOnlyCollection<SRVariant> rv = ProcessZone(matrix, localizationZone, model);
                    if (rv.Any())
                    {
                        foreach (SRVariant v in rv)
                        {
                            // The zone number is stamped on each variant so that ValidateStencils
                            // can group the output by zone.
                            v.LocalizationZoneNum = localizationZoneNum;
                        }
                        variants.AddRange(rv);
                        // Если попросили возврат на первом
                        if (ZoneSearchMethod == ZoneSearchMethod.FirstGoodOut)
                            break;
                    }
                    localizationZoneNum++;
                }
                // Stops after the first model for which any variant has been collected so far,
                // leaving the remaining models untried.
                if (FirstGoodModelOut && variants.Any())
                    break;
            }
            // Variants that do not match their stencil are dropped here, after every model and
            // zone has been tried.
            return ValidateStencils(variants).ToArray();
        }

        private IReadOnlyCollection<SRVariant> RecognizeLite(Matrix matrix, IReadOnlyCollection<Rectangle> localizationZoneRects)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            if (!localizationZoneRects.Any())
                return SRVariant.NoVariants;

            // The zones are wrapped once, outside the model loop. The symbol boxes cached on each
            // LocalizationZone are therefore shared by every model that runs on it.
            LocalizationZone[] localizationZones = localizationZoneRects
                .Select(rect => new LocalizationZone(rect))
                .ToArray();
            var variants = new List<SRVariant>();
            foreach (var model in _modelProvider.PlateModels)
            {
                if (model == null)
                    continue;

                int localizationZoneNum = 0;
                foreach (var localizationZone in localizationZones)
                {
                    IReadOnlyCollection<SRVariant> rv = ProcessZoneLite(matrix, localizationZone, model);
                    if (rv.Any())
                    {
                        foreach (SRVariant v in rv)
                        {
                            v.LocalizationZoneNum = localizationZoneNum;
                        }
                        variants.AddRange(rv);
                        // Если попросили возврат на первом
                        if (ZoneSearchMethod == ZoneSearchMethod.FirstGoodOut)
                            break;
                    }
                    localizationZoneNum++;
                }
                if (FirstGoodModelOut && variants.Any())
                    break;
            }
            return ValidateStencils(variants).ToArray();
        }

        private static IEnumerable<SRVariant> ValidateStencils(IReadOnlyCollection<SRVariant> variants)
        {
            // Lazy: the filter runs when the caller calls ToArray. Output is grouped by zone
            // number in order of first appearance, and variants that fail IsMatchStencil are
            // logged and skipped.
            foreach (var variantsByZone in variants.GroupBy(v => v.LocalizationZoneNum))
            {
                foreach (var v in variantsByZone)
                {
                    if (!v.IsMatchStencil())
                    {
                        Log.Debug(string.Format("Variant {0} ({1}) not matching stencil.", v.ToText(), v.Stencil));
                        continue;
                    }
                    yield return v;
                }
            }
        }

        /// <summary>
        /// Подсчитывает число символов варианта, которым пройденных символов во множестве
        /// </summary>
        /// <param name="preCoords">Множество координат отдельных символов</param>
        /// <param name="variant">Вариант единичного распознавания</param>
        private void CalculateMatchingSymbolsCount(Rectangle[] preCoords, SRVariant variant)
        {
            // Counts the variant symbols whose four edges each lie within kDX·width or kDY·height
            // of some pre-recognized box. The first box that fits is enough for a symbol to count.
            double kDX = SegmKDX;
            double kDY = SegmKDY;
            int intersectSymbolCnt = 0;
            foreach (var symb in variant.Symbols)
            {
                Rectangle recSymbol = symb.Rect;
                int left = recSymbol.Left, top = recSymbol.Top, right = recSymbol.Right, bottom = recSymbol.Bottom;
                int width = recSymbol.Width, height = recSymbol.Height;
                double w = kDX * width;
                double h = kDY * height;
                // Starting at -1 with a pre-increment scans indexes 0 to Length-1. An empty
                // preCoords counts nothing.
                int i = -1;
                while (++i < preCoords.Length)
                {
                    int preLeft = preCoords[i].Left, preTop = preCoords[i].Top;
                    int preRight = preCoords[i].Right, preBottom = preCoords[i].Bottom;
                    if (Math.Abs(left - preLeft) <= w && Math.Abs(right - preRight) <= w &&
                        Math.Abs(top - preTop) <= h && Math.Abs(bottom - preBottom) <= h)
                    {
                        intersectSymbolCnt++;
                        break;
                    }
                }
            }
            // Stored on the Estimate before MakeReadOnly is called by the callers.
            variant.Estimate.MatchingSymbolsCount = intersectSymbolCnt;
        }

        /// <summary>
        /// For each variant symbol, picks the pre-recognized box with the largest intersection;
        /// ties keep the first box. It then takes intersection over union. Example: a 200 px²
        /// symbol and a 200 px² box overlapping by 150 give 150/(200+200-150) = 0.6.
        /// </summary>
        private static void GetMatchingSymbolsCoords(Rectangle[] preCoords, SRVariant variant)
        {
            double prodMean = 0, sumMean = 0, sumDist = 0;
            int currentIndex = 0;
            bool fFlag = true;
            foreach (var symb in variant.Symbols)
            {
                Rectangle rS1 = symb.Rect;
                int sSq = 0, sSq1 = 0;
                double dist = 0;
                foreach (var recSymbol in preCoords)
                {
                    Rectangle rS2 = Rectangle.Intersect(rS1, recSymbol);
                    var sSq2 = rS2.Width * rS2.Height;
                    // A box that does not intersect gives area 0 and never replaces the current
                    // best, so a symbol with no overlap keeps sSq 0.
                    if (sSq2 > sSq)
                    {
                        sSq = sSq2;
                        sSq1 = recSymbol.Width * recSymbol.Height;
                        dist = GetCenterDist(rS1, recSymbol);
                    }                    
                }
                // The denominator is the union area. A symbol with no overlap gets mean 0, or NaN
                // if its own area is also 0, and either value fails the test below.
                double mean = (double)sSq / (rS1.Width * rS1.Height + sSq1 - sSq);
                if (mean > 0)
                {
                    currentIndex++;
                    sumDist += dist;
                    sumMean += mean;
                    // The product starts from the first positive mean, not from 1, so it stays 0
                    // when no symbol overlaps any box.
                    if (fFlag)
                    {
                        prodMean = mean;
                        fFlag = false;
                    }
                    else
                        prodMean *= mean;
                }                   
            }
            variant.Estimate.IntersectSymbolsCount = currentIndex;
            // currentIndex is the number of overlapping symbols. When it is 0, this division gives
            // NaN.
            variant.Estimate.MeanSymbolsCoords = sumMean / currentIndex;
            variant.Estimate.ProdSymbolsCoords = prodMean;
            // The sum of the centre distances between each overlapping symbol and its best box; it
            // is not averaged.
            variant.Estimate.SymbolCenterDist = sumDist;
        }

        private static double GetCenterDist(Rectangle r1, Rectangle r2)
        {
            // Centres use integer halves. Example: (0,0,10,10) and (6,8,10,10) have centres (5,5)
            // and (11,13), so the distance is sqrt(36+64) = 10.
            int x1 = r1.X + r1.Width/2;
            int y1 = r1.Y + r1.Height/2;
            int x2 = r2.X + r2.Width/2;
            int y2 = r2.Y + r2.Height/2;
            return Math.Sqrt((x2 - x1)*(x2 - x1) + (y2 - y1)*(y2 - y1));
        }

        /// <summary>
        /// Выполняет обработку зоны на изображении.
        /// </summary>
        /// <param name="matrix">Изображение.</param>
        /// <param name="zone">Зона.</param>
        /// <param name="model">Модель.</param>
        /// <returns>Варианты распознавания.</returns>
        private IReadOnlyCollection<SRVariant> ProcessZone(Matrix matrix, Rectangle zone, Model model)
        {
            // A model with no stencils is skipped before the lock is taken.
            if (model.Stencils.Count == 0)
                return SRVariant.NoVariants;

            // The lock serialises every use of the cached contexts and of the shared preprocessing
            // and recognition objects. The finally below clears the context even if recognition
            // throws.
            lock (_contexts)
            {
                RecogZoneContext context = _contexts.GetContextFor(model);
                // Weights are fetched again for every zone, so new weights from the provider apply
                // to the next zone.
                context.FetchStencils(_stencilWeightsProvider.Weights);
                if (context.HasStencils)
                {
                    // Loads this zone into the context. The preprocessing and all later steps read
                    // ZoneMatrix and the zone brightness bounds from it.
                    context.Prepare(matrix, zone);
                    try
                    {
                        // ZoneMatrix is preprocessed before either colour pass reads it.
                        _algPreProcess.PreProcessImage(context.ZoneMatrix, context.MaxZoneBrightness);
                        return ProcessZoneAllColors(context);
                    }                    
                    finally
                    {
                        context.Clear();
                    }
                }
            }
            return SRVariant.NoVariants;
        }

        private IReadOnlyCollection<SRVariant> ProcessZoneLite(Matrix matrix, LocalizationZone zone, Model model)
        {
            // Same flow as ProcessZone, but it takes a LocalizationZone, whose cached symbol boxes
            // ProcessZoneAllColorsLite reads and fills.
            if (!model.Stencils.Any())
                return SRVariant.NoVariants;

            lock (_contexts)
            {
                RecogZoneContext context = _contexts.GetContextFor(model);
                context.FetchStencils(_stencilWeightsProvider.Weights);
                if (context.HasStencils)
                {
                    context.Prepare(matrix, zone);
                    try
                    {
                        _algPreProcess.PreProcessImage(context.ZoneMatrix, context.MaxZoneBrightness);
                        return ProcessZoneAllColorsLite(context);
                    }
                    finally
                    {
                        context.Clear();
                    }
                }
            }
            return SRVariant.NoVariants;
        }

        /// <summary>
        /// Метод распознает зону номера во всех режимах.
        /// </summary>
        /// <param name="context">Контекст зоны.</param>
        /// <returns>Варианты распознавания.</returns>
        private IReadOnlyList<SRVariant> ProcessZoneAllColors(RecogZoneContext context)
        {
            var svList = new List<SRVariant>();
            const StencilColor stencilColor = StencilColor.NormalColors; //Цвет трафаретов

            // The normal-colour stencils are always tried first. InvertZoneMatrix changes the
            // context's matrix, so the inverted pass has to come second, and Clear in the caller
            // means the matrix never has to be restored.
            if (context.HasStencilsOfColor(stencilColor))
            {
                // Variants from both colour passes are combined into one list without any ranking.
                IReadOnlyList<SRVariant> rv = ProcessZoneColor(context, stencilColor);
                if (rv != null && rv.Count != 0)
                {
                    svList.AddRange(rv);
                }
            }

            const StencilColor stencilColorInvert = StencilColor.InversedColors; //Цвет симметричных трафаретов

            if (context.HasStencilsOfColor(stencilColorInvert))
            {
                context.InvertZoneMatrix(); //Инвертируем матрицу
                IReadOnlyList<SRVariant> rv = ProcessZoneColor(context, stencilColorInvert);
                if (rv != null && rv.Count != 0)
                {
                    svList.AddRange(rv);
                }
            }
            return svList;
        }

        private IReadOnlyList<SRVariant> ProcessZoneAllColorsLite(RecogZoneContext context)
        {
            var svList = new List<SRVariant>();
            const StencilColor stencilColor = StencilColor.NormalColors; //Цвет трафаретов

            if (context.HasStencilsOfColor(stencilColor))
            {
                // Boxes are searched only the first time a zone is seen in this colour; later
                // models read them back from the LocalizationZone.
                if (!context.LocZoneEx.RecognizedZone)
                {
                    SearchCoordSymbols(context);
                    context.LocZoneEx.SetCoordSymbols(context.PreRecogSymbolCoords);
                }
                else
                {
                    context.PreRecogSymbolCoords = context.LocZoneEx.CoordSymbols;
                }
                IReadOnlyList<SRVariant> rv = ProcessZoneColorLite(context, stencilColor);
                if (rv != null && rv.Count != 0)
                {
                    svList.AddRange(rv);
                }
            }

            const StencilColor stencilColorInvert = StencilColor.InversedColors; //Цвет симметричных трафаретов

            if (context.HasStencilsOfColor(stencilColorInvert))
            {
                // The boxes for the inverted pass are searched on the inverted matrix and cached
                // in separate slots, so the two colours never share coordinates.
                context.InvertZoneMatrix(); //Инвертируем матрицу
                if (!context.LocZoneEx.RecognizedInvertZone)
                {
                    SearchCoordSymbols(context);
                    context.LocZoneEx.SetCoordInvertSymbols(context.PreRecogSymbolCoords);
                }
                else
                {
                    context.PreRecogSymbolCoords = context.LocZoneEx.CoordInvertSymbols;
                }
                IReadOnlyList<SRVariant> rv = ProcessZoneColorLite(context, stencilColorInvert);

                if (rv != null && rv.Count != 0)
                {
                    svList.AddRange(rv);
                }
            }
            return svList;
        }

        /// <summary>
        /// Распознает зону номера на отдельном цвете и возвращает варианты.
        /// </summary>
        /// <param name="context">Контекст.</param>
        /// <param name="stencilColor">Цвет зоны.</param>
        /// <returns>Варианты распознавания.</returns>
        private IReadOnlyList<SRVariant> ProcessZoneColor(RecogZoneContext context, StencilColor stencilColor)
        {
            // Трафареты для обработки
            IReadOnlyList<PlateStencil> stencilData = context.GetStencils(stencilColor);
            if (stencilData == null || stencilData.Count == 0)
                return SRVariant.NoVariants; //Нечего обрабатывать
            //Уменьшает область и выделяет символы
            FindAndPreRecogSymbols(context);

            // Requires at least three classified symbols. FindAndPreRecogSymbols leaves empty
            // arrays when it finds fewer than two.
            if (context.PreRecogSymbols != null && context.PreRecogSymbols.Length >= MinPreRecogSymbols) // Если зацепленных символов больше 2-х
            {
                //Сопоставление координат символов с трафаретами
                Rectangle[] preSymbCoords = context.PreRecogSymbolCoords;
                // Matches the frame-space boxes against this colour's stencils, using the same
                // tolerances and the allowed plate width range.
                IReadOnlyList<SymbolStatementVariants> symbolVariants = SymbolStatement.Process(preSymbCoords,
                    stencilData, SegmKDX, SegmKDY, MinPlateWidth, MaxPlateWidth);
                if (symbolVariants.Any())
                {
                    //Перебор вариантов после сопоставления с трафаретами

                    List<SRVariant> svList = _recoveryPlate.Process(context, symbolVariants,
                        MaxAllowUnrecogSymbolCount, RecognTryRecoveryPlateNeuro,
                        MinAllowRecogSymbolCount, SymbolRecogMinProbability,
                        ReplaceStencilSymbPosition, ThSymbolsIntersection).ToList();
                    if (svList.Any())
                    {
                        // Every Estimate field has to be set before MakeReadOnly, which is why
                        // both scoring calls come first.
                        foreach (SRVariant variant in svList)
                        {
                            CalculateMatchingSymbolsCount(preSymbCoords, variant);
                            GetMatchingSymbolsCoords(preSymbCoords, variant);
                            variant.Estimate.MakeReadOnly();
                        }
                        return svList;
                    }
                }
            }
            return SRVariant.NoVariants;
        }

        private IReadOnlyList<SRVariant> ProcessZoneColorLite(RecogZoneContext context, StencilColor stencilColor)
        {
            // Трафареты для обработки
            IReadOnlyList<PlateStencil> stencilData = context.GetStencils(stencilColor);
            if (stencilData == null || stencilData.Count == 0)
                return SRVariant.NoVariants; //Нечего обрабатывать

            // The Lite path checks the box coordinates rather than PreRecogSymbols, because
            // SearchCoordSymbols fills only the coordinates.
            if (context.PreRecogSymbolCoords != null && context.PreRecogSymbolCoords.Length >= MinPreRecogSymbols) // Если зацепленных символов больше 2-х
            {
                //Сопоставление координат символов с трафаретами
                Rectangle[] preSymbCoords = context.PreRecogSymbolCoords;
                IReadOnlyList<SymbolStatementVariants> symbolVariants = SymbolStatement.Process(preSymbCoords,
                    stencilData, SegmKDX, SegmKDY, MinPlateWidth, MaxPlateWidth);
                if (symbolVariants.Any())
                {
                    //Перебор вариантов после сопоставления с трафаретами

                    List<SRVariant> svList = _recoveryPlate.ProcessLite(context, symbolVariants,
                        MaxAllowUnrecogSymbolCount, RecognTryRecoveryPlateNeuro,
                        MinAllowRecogSymbolCount, SymbolRecogMinProbability,
                        ReplaceStencilSymbPosition, ThSymbolsIntersection).ToList();
                    // Unlike ProcessZoneColor, the Lite path returns svList even when it is empty;
                    // the caller treats that the same as NoVariants.
                    foreach (SRVariant variant in svList)
                    {
                        CalculateMatchingSymbolsCount(preSymbCoords, variant);
                        GetMatchingSymbolsCoords(preSymbCoords, variant);
                        variant.Estimate.MakeReadOnly();
                    }
                    return svList;
                }
            }
            return SRVariant.NoVariants;
        }

        #endregion Реализация методов интерфейса IRecognitionAlgorithm

        //--------------------------------------------------------------------------------------------------------
        #region Обработка окаймляющих символов

        private void FindAndPreRecogSymbols(RecogZoneContext context)
        {
            // Unlike SearchCoordSymbols, this pass classifies the symbols, using the context's
            // model processors and RecognitionBrightStep.
            PreRecogSymbol[] preRecSymb = _preRecogAlg.Process(context.ZoneMatrix, context,
                context.MinZoneBrightness, context.MaxZoneBrightness, RecognitionBrightStep);
            // Fewer than two symbols leave both arrays empty. That makes the count check in
            // ProcessZoneColor fail, so no variants are produced.
            if (preRecSymb.Length >= 2)
            {
                int offsetX = context.LocZone.Left + 1, offsetY = context.LocZone.Top + 1;
                // Each symbol's class index is looked up in the Generic mapping to get its
                // character, and every symbol receives the same constant 0.96 as its third
                // constructor argument.
                IReadOnlyList<char> mapping = context.MathModelProcessors.Generic.Mapping;
                context.PreRecogSymbols = Array.ConvertAll(preRecSymb,
                    prs =>
                    new Symbol(mapping[prs.Class], new Rectangle(offsetX + prs.Left, offsetY + prs.Top,
                        prs.Right - prs.Left, prs.Bottom - prs.Top), 0.96));
                // The coordinate array is built from the frame-space rectangles just computed, so
                // it has the same order and length as PreRecogSymbols.
                context.PreRecogSymbolCoords = Array.ConvertAll(context.PreRecogSymbols, s => s.Rect);
            }
            else
            {
                context.PreRecogSymbols = new Symbol[0];
                context.PreRecogSymbolCoords = new Rectangle[0];
            }
        }

        #endregion Обработка окаймляющих символов
    }
}
