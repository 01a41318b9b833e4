/*
 * Recognizes plate text by handing each call to a strategy picked for its processing context, then
 * keeping only the variants that match their stencil. Locates candidate plate regions by measuring
 * the frame's brightness range, collecting symbol bounds at several thresholds, and clustering
 * symbols that share a row and lie close together horizontally. Each cluster becomes a fixed-size
 * rectangle around its centroid, clipped to the frame. Both public methods refuse to run after
 * Dispose. Dispose releases the shared resources, which this instance creates in its constructor.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL.Algorithms;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms.Preprocessing;
using Recar2.Algorithms.Strategies;

#endregion

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Алгоритм распознавания текста сцепленным матричным шаблоном.
    /// </summary>
    public sealed class RecogStencilAlg : IPlateRecognitionPhase
    {

        #region Properties

        /// <summary>
        /// Параметры распознавания
        /// </summary>
        [NotNull]
        public IParametersProvider<RecogStencilAlgParameters> ParametersProvider { get; }

        /// <summary>
        ///     Ресурсы, используемые стратегиями распознавателей.
        /// </summary>
        [NotNull]
        private Strategies.SharedResources Resources { get; }

        /// <summary>
        ///     Выбиратель распознавательной стратегии.
        /// </summary>
        [NotNull]
        private RecognitionStrategyPicker StrategyPicker { get; }

        /// <summary>
        /// Stored exactly as received from the constructor, so it may be null. The debug log in
        /// ValidateStencils uses context.Requester instead.
        /// </summary>
        public string Requester { get; }
        #endregion

        #region Fields

        /// <summary>
        /// Объект лога
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(typeof(RecogStencilAlg));

        /// <summary>
        /// Scratch matrix reused by every LocatePlates call. The input frame is copied into it
        /// before the symbol search, so the search runs on a copy rather than on the caller's
        /// matrix.
        /// </summary>
        private readonly Matrix _cacheMatrix = new Matrix();
        #endregion

        #region Construction

        /// <summary>
        /// The requester is not validated, unlike the three providers.
        /// </summary>
        public RecogStencilAlg([NotNull] IParametersProvider<RecogStencilAlgParameters> parametersProvider
                             , [NotNull] IModelProvider modelProvider
                             , [NotNull] IStencilWeightsProvider stencilWeightsProvider
                             , string requester)
        {
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            Argument.IsNotNull(modelProvider, nameof(modelProvider));
            Argument.IsNotNull(stencilWeightsProvider, nameof(stencilWeightsProvider));

            ParametersProvider = parametersProvider;
            Requester = requester;
            // Resources must exist before the picker is built, because the picker is created over
            // these same resources.
            Resources = new Strategies.SharedResources(modelProvider, stencilWeightsProvider);
            StrategyPicker = new RecognitionStrategyPicker(Resources);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        ///     Освобождает неуправляемые и управляемые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return here, so Resources is disposed only once.
            if (IsDisposed)
            {
                return;
            }

            // Resources is disposed before the flag is set, so if its Dispose throws, IsDisposed
            // stays false.
            Resources.Dispose();
            IsDisposed = true;
        }

        /// <summary>
        ///     Возвращает признак освобожденности этого экземпляра.
        /// </summary>
        /// <value>
        ///     <see langword="true" /> - если этот экземпляр уже освобожден, иначе - <see langword="false" />.
        /// </value>
        public bool IsDisposed { get; private set; }

        #endregion

        #region Implementation


        /// <summary>
        ///     Метод осуществляет распознавание текста.
        /// </summary>
        /// <param name="matrixPack">
        ///     Пакет матриц.
        /// </param>
        /// <param name="localizationZones">
        ///     Массив из локализуемых зон, количество должно быть равно числу элементов
        ///     массива <see cref="ProcessingContext.PossioleLocalization" /> .
        /// </param>
        /// <param name="context">
        ///     Параметры алгоритма.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///     Аргумент <paramref name="context" /> равен <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Аргумент <paramref name="matrixPack" /> равен <see langword="null" />.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        ///     Аргумент <paramref name="localizationZones" /> равен <see langword="null" />.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     Этот экземпляр уже освобожден.
        /// </exception>
        public SRVariant[] Recognize(ProcessingContext context, MatrixPack matrixPack, IReadOnlyCollection<Rectangle> localizationZones)
        {
            Argument.IsNotNull(context, nameof(context));
            Argument.IsNotNull(matrixPack, nameof(matrixPack));
            Argument.IsNotNull(localizationZones, nameof(localizationZones));

            // The arguments are checked before the disposed state, so a null argument raises
            // ArgumentNullException even on a disposed instance.
            State.IsNotDisposed(this, IsDisposed);

            // The strategy is chosen on every call from the context, so a single instance can
            // serve contexts that need different strategies.
            IRecognitionStrategy strategy = StrategyPicker.PickStrategy(context);

            // Parameters are read from the provider at call time, so a change made between calls
            // applies to the next call.
            RecogStencilAlgParameters parameters = ParametersProvider.Parameters;

            IReadOnlyList<SRVariant> variants = strategy.Recognize(context, parameters, matrixPack, localizationZones);
            
            // ToArray runs the lazy filter now, so the stencil checks and debug logging happen
            // inside this call and not when the caller later enumerates the result.
            return ValidateStencils(context, variants).ToArray();
        }

        private static IEnumerable<SRVariant> ValidateStencils(ProcessingContext context,
                                                               IEnumerable<SRVariant> variants)
        {
            // GroupBy keeps the order in which zone numbers first appear. For example, variants in
            // zones 2, 1, 2 come out as both zone-2 variants first and then the zone-1 variant,
            // with each zone keeping its original order.
            var groups = variants.GroupBy(v => v.LocalizationZoneNum).ToArray();
            for (int i = 0; i < groups.Length; i++)
            {
                IGrouping<int, SRVariant> group = groups[i];

                foreach (SRVariant variant in group)
                {
                    // A variant that fails its stencil check is logged at debug level and dropped.
                    // Nothing else removes variants.
                    if (!variant.IsMatchStencil())
                    {
                        Log.Debug($"{context.Requester}: {variant.ToNumber()} ({variant.Stencil}) not matching stencil.");
                        continue;
                    }

                    yield return variant;
                }
            }
        }

        /// <summary>
        /// Метод локализует на кадре возможное местоположение номерных знаков.
        /// </summary>
        /// <param name="context">
        ///     Параметры алгоритма.
        /// </param>
        /// <param name="matrix">
        ///     Исходная матрица.
        /// </param>
        /// <param name="mask">
        ///     Бинарная маска или <see langword="null" />.
        /// </param>
        /// <returns>
        ///     Возможное местоположение номерных знаков.
        /// </returns>
        public Rectangle[] LocatePlates(ProcessingContext context, Matrix matrix, BinaryMatrix mask = null)
        {
            Argument.IsNotNull(context, nameof(context));

            State.IsNotDisposed(this, IsDisposed);
            byte threeMin, threeMax;
            if (mask == null)
            {
                // Without a mask, the minimum and maximum brightness are taken over the whole
                // frame. With a mask, they are taken only over the masked area.
                Analyzing.MinMax(matrix, out threeMin, out threeMax);
            }
            else
            {
                Analyzing.MinMax(matrix, mask, out threeMin, out threeMax);
            }

            var parameters = ParametersProvider.Parameters;
            MathModelClassifier noiseClassifier = Resources.NoiseClassifier;
            matrix.CopyTo(_cacheMatrix);
            // The measured range and the localization step define the thresholds to scan.
            // ProcessLocSymbols runs from Max minus Step down to just above Min. For example, Min
            // 20, Max 200 and Step 30 give thresholds 170, 140, 110, 80 and 50.
            BrightnessScale brightnessScale = new BrightnessScale(threeMin,threeMax,parameters.LocalizationBrightStep);
            // The symbols come back sorted by AverageX. The grouping in CalcLocalizedZones
            // compares each symbol only with the ones after it, so it relies on this order.
            PreRecogSymbol[] symbols = Resources.PreRecogAlg.ProcessLocSymbols(_cacheMatrix, noiseClassifier, brightnessScale, parameters.SymbolProperties);
            // The original frame's size is passed so the resulting rectangles can be clipped to
            // it.
            return CalcLocalizedZones(context, symbols, matrix.Width, matrix.Height, parameters);
        }

        /// <summary>
        /// Метод рассчитывает возможные регионы расположения номерных знаков.
        /// </summary>
        /// <param name="symbols">
        ///     Массив символов.
        /// </param>
        private static Rectangle[] CalcLocalizedZones(ProcessingContext context, PreRecogSymbol[] symbols,
                                                      int frameWidth, int frameHeight,RecogStencilAlgParameters parameters)
        {
            // Column 1 holds each symbol's group id, where 0 means not yet grouped and ids start
            // at 1. Column 0 counts the matches found while that symbol is the anchor.
            int[,] weightAndAdjacency = new int[symbols.Length, 2];

            // Maps each group id to the indices of the symbols collected into that group.
            Dictionary<int, HashSet<int>> mapGroup = new Dictionary<int, HashSet<int>>();


            // A zero size in the context means not set, and the configured maximum is used
            // instead. The same rule applies to the height below.
            int maxPlateWidth =
                (context.MaxPlateSize.Width == 0) ? parameters.MaxPlateWidth : context.MaxPlateSize.Width;
            int maxPlateHeight =
                (context.MaxPlateSize.Height == 0) ? parameters.MaxPlateHeight : context.MaxPlateSize.Height;

            Rectangle[] rc;
            // With zero or one symbol no group is formed, so the method returns an empty array. A
            // single detected symbol yields no zone.
            if (symbols.Length > 1)
            {
                // The horizontal tolerance is the full maximum plate width, measured between the
                // symbols' right edges.
                int maxError = maxPlateWidth;

                int groupIndex = 0;

                for (int i = 0; i < symbols.Length; i++)
                {
                    HashSet<int> groupList;
                    // A symbol that no earlier anchor has claimed opens a new group under the next
                    // id.
                    if (weightAndAdjacency[i, 1] == 0)
                    {
                        groupIndex++;
                        weightAndAdjacency[i, 1] = groupIndex;
                        if (!mapGroup.TryGetValue(groupIndex, out groupList))
                        {
                            groupList = new HashSet<int>();
                            mapGroup.Add(groupIndex, groupList);
                        }
                    }
                    else
                    {
                        // A symbol claimed earlier extends the group of the anchor that claimed
                        // it.
                        groupList = mapGroup[weightAndAdjacency[i, 1]];
                    }


                    // Half the symbol's height, rounded down by integer division. For Top 40 and
                    // Bottom 61 it is 10.
                    int yOffset = (symbols[i].Bottom - symbols[i].Top) / 2;

                    // k starts at i, so the anchor always matches itself and joins its own group.
                    for (int k = i; k < symbols.Length; k++)
                    {
                        // Using the anchor values above with Right 100 and a tolerance of 120, a
                        // later symbol joins when its Top is between 30 and 50 and its Right is
                        // between -20 and 220.
                        bool isAdjacency =
                            symbols[k].Top <= symbols[i].Top + yOffset &&
                            symbols[k].Top >= symbols[i].Top - yOffset &&
                            symbols[k].Right <= symbols[i].Right + maxError &&
                            symbols[k].Right >= symbols[i].Right - maxError;

                        if (isAdjacency)
                        {
                            groupList.Add(k);
                            weightAndAdjacency[i, 0]++;
                            // k takes the anchor's group id, so when the outer loop reaches k it
                            // keeps growing this same group.
                            weightAndAdjacency[k, 1] = weightAndAdjacency[i, 1];
                        }
                    }
                }
            }

            rc = new Rectangle[mapGroup.Values.Count];

            int u = 0;
            // Larger groups come first, so the rectangle built from the biggest cluster sits at
            // index 0.
            foreach (var hashSet in mapGroup.Values.OrderByDescending(z=>z.Count))
            {
                int averageX = 0, averageY = 0;
                foreach (var setElement in hashSet)
                {
                    averageX += (int) symbols[setElement].AverageX;
                    averageY += (symbols[setElement].Top + symbols[setElement].Bottom) / 2;
                }

                // The centroid is an integer average of each member's truncated AverageX and its
                // vertical midpoint.
                averageX /= hashSet.Count;
                averageY /= hashSet.Count;
                // The rectangle is centred on the centroid, with a half-size of the maximum plate
                // size divided by 1.5. For a width of 300 and averageX 500, x1 is 500 - 200 = 300.
                int x1 = (int) (averageX - (maxPlateWidth / 1.5));
                int y1 = (int) (averageY - (maxPlateHeight / 1.5));

                // Clamped to 1, not to 0, when the centroid lies near the left or top edge.
                if (x1 < 1)
                {
                    x1 = 1;
                }

                if (y1 < 1)
                {
                    y1 = 1;
                }

                // Width and height are about 1.33 times the plate maximum. A maximum width of 300
                // gives 400.
                int width = (int) (2 * maxPlateWidth / 1.5);
                int height = (int) (2 * maxPlateHeight / 1.5);
                if (y1 + height > frameHeight)

                {
                    height = frameHeight - y1;
                }

                // Clipped to the frame. With a frame width of 640, x1 of 300 and width 400, the
                // width becomes 340.
                if (x1 + width > frameWidth)
                {
                    width = frameWidth - x1;
                }

                rc[u] = new Rectangle(x1, y1, width, height);
                u++;
            }

            return rc;
        }

        #endregion
    }
}
