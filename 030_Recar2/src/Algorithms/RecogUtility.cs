/*
 * Finds dark connected blobs in a grayscale matrix, classifies each one with a trained model and
 * returns labelled bounding boxes for the accepted ones. Each accepted blob is painted white (255)
 * in the matrix itself, so a later pass over the same matrix no longer sees it. One route uses
 * `BWLabelAlg.ProcessV` plus a classifier and then a `GetBounds`/`GetPreRecogSymbols` pass. When
 * `TestAlgorithmSwitcher.IsHorizontalLabeling` is set, a local pipeline runs instead, in a fixed
 * order. `GetUk` splits rows into dark runs, and `GetKob` floods 8-connected runs into components.
 * `Kob` filters them by size and packs the kept ones into parallel arrays indexed through
 * begin/end. `CalculateFeatures2` or `CalculateFeatures3` turns each component into a feature
 * block, and `GetResult` feeds those blocks to the model.
 */
using System;
using AlgConstants = Recar2.IXRINO.AlgConstants;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Algorithms
{
    internal static class RecogUtility
    {
        /// <summary>
        /// Returns boxes without labels: every kept symbol gets `string.Empty` as its text, and the
        /// int classes only decide which objects are dropped.
        /// </summary>
        public static IReadOnlyList<PreRecogSymbol> GetSymbolsBounds(BWLabelAlg bwLabelAlg, Matrix matrix,
            int brightness, MathModelClassifier classifier, SymbolProperties symbolProperties,
            params int[] exclude)
        {
            Verify.Argument.IsNotNull(bwLabelAlg, "bwLabelAlg");
            Verify.Argument.IsNotNull(matrix, "matrix");

            // Both argument checks must come first because `ProcessV` dereferences the matrix; the
            // found objects keep the order that `ProcessV` produced, and classes are matched to
            // them by index.
            var foundObjects = bwLabelAlg.ProcessV(matrix, brightness, symbolProperties);
            if (foundObjects.Count == 0)
            {
                // Returns a shared empty array without running the classifier, so the matrix is
                // left untouched when nothing was found.
                return Preallocated<PreRecogSymbol>.EmptyArray;
            }

            // `classes[i]` belongs to `foundObjects[i]`; `GetBounds` relies on this index pairing
            // and on the two sequences having the same length.
            var classes = classifier.Classify(foundObjects);

            return GetBounds(matrix, foundObjects, classes, exclude);
        }
        
        /// <summary>
        /// Labelled variant: the mapped class string becomes the symbol text, and matching class
        /// strings listed in `exclude` are skipped.
        /// </summary>
        public static IReadOnlyList<PreRecogSymbol> GetSymbols(BWLabelAlg bwLabelAlg, Matrix matrix, int brightness,
            MathModelClassifier<string> classifier, SymbolProperties symbolProperties,
            params string[] exclude)
        {
            Verify.Argument.IsNotNull (bwLabelAlg, "bwLabelAlg");
            Verify.Argument.IsNotNull (matrix, "matrix");

            // On this branch the whole horizontal-run pipeline below replaces `ProcessV`, and
            // `exclude` is not passed along.
            if (TestAlgorithmSwitcher.IsHorizontalLabeling) {
                return ClassifyObjectsByHorizontalLines (bwLabelAlg, matrix, brightness, classifier, symbolProperties);
            }

            var foundObjects = bwLabelAlg.ProcessV(matrix, brightness, symbolProperties);
            if (foundObjects.Count == 0) {
                return Preallocated<PreRecogSymbol>.EmptyArray;
            } 
            
            // `ClassifyAndMap` yields one string per object, with null for an unmapped object;
            // `ExcludeSymbol` treats null as rejected.
            var classes = classifier.ClassifyAndMap(foundObjects);

            return GetPreRecogSymbols(matrix, foundObjects, classes, exclude);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool ExcludeSymbol(int symbol, params int[] exclude)
        {
            // A negative class means the classifier rejected the object. Every exclude value is
            // compared.
            return symbol < 0 || exclude != null && Array.IndexOf(exclude, symbol) >= 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool ExcludeSymbol(string symbol, params string[] exclude)
        {
            // A null symbol means no class was mapped. Every exclude value is compared.
            return symbol == null || exclude != null && Array.IndexOf(exclude, symbol) >= 0;
        }

        /// <summary>
        /// Skipped objects stay dark in the matrix; each kept object is erased before its box is
        /// recorded, so the matrix ends up holding only the rejected and excluded blobs.
        /// </summary>
        private static IReadOnlyList<PreRecogSymbol> GetBounds(Matrix matrix, 
            IReadOnlyList<FlatObject<VerticalLine>> flatObjects, int[] classes, params int[] exclude)
        {
            var preRecogSymbols = new List<PreRecogSymbol> (flatObjects.Count);
            for (int i = 0; i < flatObjects.Count; i++) {
                
                if (ExcludeSymbol(classes[i], exclude)) 
                    continue;

                var currentObject = flatObjects [i];
                // Erasing happens as the object is accepted, which mutates the caller's matrix in
                // place.
                MatrixUtility.EraseFlatObject (matrix, currentObject);

                // The constructor arguments run min X, min Y, max X, max Y, then the average X,
                // then the text.
                preRecogSymbols.Add (new PreRecogSymbol (currentObject.MinX, currentObject.MinY,
                    currentObject.MaxX, currentObject.MaxY, currentObject.AverageX, string.Empty));
            }

            return preRecogSymbols;
        }
        
        /// <summary>
        /// Same loop as `GetBounds` but keeps the mapped class string as the symbol text.
        /// </summary>
        private static IReadOnlyList<PreRecogSymbol> GetPreRecogSymbols(Matrix matrix, 
            IReadOnlyList<FlatObject<VerticalLine>> flatObjects, string[] classes, params string[] exclude)
        {
            var preRecogSymbols = new List<PreRecogSymbol> (flatObjects.Count);
            for (int i = 0; i < flatObjects.Count; i++) {
                var symbol = classes [i];
                if (ExcludeSymbol(symbol, exclude)) 
                    continue;

                var currentObject = flatObjects [i];
                MatrixUtility.EraseFlatObject (matrix, currentObject); 

                preRecogSymbols.Add (new PreRecogSymbol (currentObject.MinX, currentObject.MinY,
                    currentObject.MaxX, currentObject.MaxY, currentObject.AverageX, symbol));
            }

            return preRecogSymbols;
        }
        
        /// <summary>
        /// Overload for objects built from horizontal lines; the body is identical to the
        /// vertical-line version, including the in-place erase.
        /// </summary>
        private static IReadOnlyList<PreRecogSymbol> GetPreRecogSymbols(Matrix matrix, 
            IReadOnlyList<FlatObject<HorizontalLine>> flatObjects, string[] classes, params string[] exclude)
        {
            var preRecogSymbols = new List<PreRecogSymbol> (flatObjects.Count);
            for (int i = 0; i < flatObjects.Count; i++) {
                var symbol = classes [i];
                if (ExcludeSymbol(symbol, exclude)) 
                    continue;

                var currentObject = flatObjects [i];
                MatrixUtility.EraseFlatObject (matrix, currentObject); 

                preRecogSymbols.Add (new PreRecogSymbol (currentObject.MinX, currentObject.MinY,
                    currentObject.MaxX, currentObject.MaxY, currentObject.AverageX, symbol));
            }

            return preRecogSymbols;
        }
        
        
        /// <summary>
        /// Runs the local labeling pipeline and returns one symbol per component whose model class
        /// is non-negative. Components that are too small are already whitened by `Kob` during
        /// labeling, before any classification happens.
        /// </summary>
        public static IReadOnlyList<PreRecogSymbol> ClassifyObjectsByHorizontalLines(BWLabelAlg bwLabelAlg, Matrix matrix, int brightness,
            MathModelClassifier<string> classifier, SymbolProperties symbolProperties)
        {
            // `kob` is the index of the last accepted component, so there are `kob + 1`
            // components. `begin[i]`..`end[i]` index that component's runs in `ux1`/`ux2`/`yy`,
            // and `pl[i]` is its pixel area.
            var kob = BWLabelNew(matrix, (byte) brightness, symbolProperties, out int[] ux1, out int[] ux2, out int[] yy, 
                out int[] begin, out int[] end, out int[] nxt, out int[] nyt, 
                out int[] vxt, out int[] vyt, out double[] cx, out double[] cy, out int[] pl);
            
            // -1 means the size filter accepted no component, or that no dark pixel was found at
            // all.
            if (kob == -1)
            {
                return Preallocated<PreRecogSymbol>.EmptyArray;
            }
            double[] x;
            // A 39-input model gets the extended feature set, and any other model gets the
            // 26-value set. `GetResult` reads `InputsCount` values per object, so the model's
            // input count must match the block size that was produced.
            if (classifier.Processor.Model.InputsCount == 39) {
                x = CalculateFeatures2 (kob, ux1, ux2, yy, begin, end, pl);
            } else {
                x = CalculateFeatures3 (kob, ux1, ux2, yy, begin, end, pl);
            }
            // `res[i]` is the class of component i, and a negative value means it was rejected.
            var res = GetResult(classifier.Processor, kob, x);
            
            // Capacity `kob + 1` covers the case where every component is accepted.
            var preRecogSymbols = new List<PreRecogSymbol>(kob+1);
            var data = matrix.Data;
            for (int i = 0; i < res.Length; i++) {
                var c = res [i];
                if (c >= 0) {
                    // The accepted component is whitened run by run: each run is a horizontal span
                    // `ux1..ux2` on row `yy`, at offset `yy * Width` in the row-major data.
                    int jbeg = begin [i];
                    for (int k = jbeg, jmaks = end [i]; k <= jmaks; k++) {
                        int jj = yy [k] * matrix.Width;
                        for (int j = jj + ux1 [k], jmaks1 = jj + ux2 [k]; j <= jmaks1; j++) {
                            data [j] = 255;
                        }
                    }
                    // The box is (minx, miny, maxx, maxy) from `Kob`, and `cx` is the box's
                    // horizontal midpoint, not the pixel centroid. `Mapping[c]` turns the class
                    // index into its text.
                    preRecogSymbols.Add(new PreRecogSymbol(vxt [i], vyt [i], nxt [i], nyt [i], 
                        cx [i], classifier.Mapping[c]));
                }
            }

            return preRecogSymbols;
        }
        
        /// <summary>
        /// Consumes `x` in consecutive blocks of `InputsCount` values, one block per component. For
        /// example, with `kob = 1` and 39 inputs, component 0 reads x[0..38] and component 1 reads
        /// x[39..77].
        /// </summary>
        private static int[] GetResult(Dalledor.Modeling.ModelProcessor processor, int kob, double[] x)
        {
            var inputs = new double[processor.Model.InputsCount];
            var outputs = new double[processor.Model.OutputsCount];
            // The inputs and outputs buffers are reused for every component, so `Process` must
            // fully overwrite outputs on each call.
            var res = new int[kob + 1];

            int line = 0;
            for (int i = 0; i < res.Length; i++) {
                for (int j = 0; j < inputs.Length; j++) {
                    inputs [j] = x [line++];                        
                }
                processor.Process(inputs, outputs);
                // `GetClass` picks the class from the model outputs; a negative result is filtered
                // out by the caller.
                res [i] = ClassificatorAlg.GetClass(outputs); 
            }
            return res;
        }

        /// <summary>
        /// Threshold labeling by runs: a pixel is dark when its value is below `threshold`. Returns
        /// the last accepted component index, or -1.
        /// </summary>
        private static int BWLabelNew(Matrix matrix, byte threshold, SymbolProperties symbolProperties, out int[] ux1,
            out int[] ux2, out int[] yy, out int[] begin, out int[] end, out int[] nxt, out int[] nyt, out int[] vxt,
            out int[] vyt, out double[] cx, out double[] cy, out int[] pl)
        {
            var w = matrix.Width;
            var h = matrix.Height;

            //Максимальное число элементарных отрезков
            var nMax = (int)Math.Round((w + 1) * (h + 1) * 0.5);

            // nMax bounds the run count: a row of width w holds at most ceil(w/2) dark runs, and
            // h·ceil(w/2) ≤ (w+1)(h+1)/2. For example, w=4 and h=3 gives nMax=10, while at most 6
            // runs can occur. `p2` and `p` need one slot per row.
            int[] u1 = new int[nMax];
            int[] u2 = new int[nMax];
            int[] p1 = new int[nMax];
            int[] p2 = new int[h];
            int[] p = new int[h];

            // The argument positions map `p1` to each run's row, `p2` to each row's first run
            // index and `p` to each row's last run index, matching `GetUk`'s yp/p1/p2 parameters.
            // `GetKob` receives them in the same roles.
            int uk = GetUk(matrix, threshold, p1, u1, u2, p2, p);

            // `GetKob` advances the per-row first-run entries in `p2` while it floods components,
            // so these arrays are consumed and cannot be reused afterwards.
            int kob = GetKob(matrix, symbolProperties.MinSquare, symbolProperties.MaxSquare,
                symbolProperties.MinWidth, symbolProperties.MaxWidth, symbolProperties.MinHeight,
                symbolProperties.MaxHeight, out ux1, out ux2, out yy, out begin, out end, out nxt, out nyt, out vxt,
                out vyt, out cx, out cy, out pl, uk, u1, u2, p1, p2, p);

            return kob;
        }

        /// <summary>
        /// Groups runs into 8-connected components with an explicit stack and hands each component
        /// to `Kob`. Runs are seeded in scan order, so each component's seed is its top-left run.
        /// With no runs (`uk = -1`) every array is empty and -1 is returned.
        /// </summary>
        private static int GetKob(Matrix matrix, int minSquare, int maxSquare, int minWidth, int maxWidth, int minHeight,
            int maxHeight, out int[] ux1, out int[] ux2, out int[] yy, out int[] begin, out int[] end, out int[] nxt,
            out int[] nyt, out int[] vxt, out int[] vyt, out double[] cx, out double[] cy, out int[] pl, int uk, int[] u1,
            int[] u2, int[] yp, int[] p1, int[] p2)
        {
            // All output arrays are sized by the run count, which is enough because there can be
            // no more accepted components, or copied runs, than runs.
            var length = uk + 1;
            var isMarked = new bool[length];
            var stackQueue = new int[length];
            var mas = new int[length];
            ux1 = new int[length];
            ux2 = new int[length];
            yy = new int[length];
            begin = new int[length];
            end = new int[length];
            nxt = new int[length];
            nyt = new int[length];
            vxt = new int[length];
            vyt = new int[length];
            cx = new double[length];
            cy = new double[length];
            pl = new int[length];

            var h = matrix.Height;
            // `kob` and `ukn` are the write cursors that `Kob` advances through ref: the last
            // component slot used and the last run slot used.
            int kob = -1;
            int ukn = -1;
            // Every run with a lower index is already marked, either as a seed or as a member of
            // an earlier component, so an unmarked run starts a new component.
            for (int i = 0; i <= uk; i++)
            {
                if (isMarked[i])
                {
                    continue;
                }

                isMarked[i] = true;
                int umin = u1[i];
                int umax = u2[i];
                int ymin = yp[i];
                int ymax = yp[i];


                // `stackQueue` is used as a LIFO stack. `mas[0..nk]` collects every run of the
                // component, and `kol` sums its pixel area.
                int top = 0;
                stackQueue[top] = i;
                mas[top] = i;
                int nk = 0;

                int kol = u2[i] - u1[i] + 1;

                // Advances the seed row's start pointer past the seed; every earlier run in that
                // row has a lower index and is therefore already marked.
                p1[yp[i]] = i + 1;

                while (top >= 0)
                {
                    int n1 = stackQueue[top];
                    top--;

                    var y = yp[n1];
                    var ym = y - 1;
                    var yp0 = y + 1;
                    // Widening by one column on each side makes runs that touch only diagonally
                    // count as connected. For example, a run covering x 3..6 gives um=2 and up=7,
                    // so a run covering 7..9 on an adjacent row joins, while one covering 8..9
                    // does not.
                    var um = u1[n1] - 1;
                    var up = u2[n1] + 1;


                    // Runs within a row are stored left to right, so the scan can skip runs that
                    // end too far left and stop at the first run that starts too far right.
                    if (ym >= 0) //upper row
                    {
                        int first = p1[ym];
                        var jMax = p2[ym];
                        for (int j = first; j <= jMax; j++)
                        {
                            if (isMarked[j])
                            {
                                continue;
                            }

                            int u2j = u2[j];
                            if (u2j < um)
                                continue;
                            int u1j = u1[j];
                            // Every later run in this row starts even further right, so none of
                            // them can touch the current run.
                            if (u1j > up)
                                break;

                            isMarked[j] = true;
                            top++;
                            stackQueue[top] = j;
                            nk++;
                            mas[nk] = j;
                            kol = kol + u2j - u1j + 1;
                            if (ym < ymin)
                                ymin = ym;
                            if (u1j < umin)
                                umin = u1j;
                            if (u2j > umax)
                                umax = u2j;
                            // When the run at the row's start pointer gets absorbed, the pointer
                            // moves past it, which shortens every later scan of this row.
                            if (j == first)
                            {
                                p1[ym] = j + 1;
                                first = first + 1;
                            }
                        }
                    }

                    // The lower row mirrors the upper-row scan; only this branch can raise `ymax`,
                    // just as only the upper branch can lower `ymin`.
                    if (yp0 < h) //lower row
                    {
                        var first = p1[yp0];
                        var jLast = p2[yp0];
                        for (int j = first; j <= jLast; j++)
                        {
                            if (isMarked[j])
                            {
                                continue;
                            }

                            int u2j = u2[j];
                            if (u2j < um)
                                continue;
                            int u1j = u1[j];
                            if (u1j > up)
                                break;

                            isMarked[j] = true;
                            top++;
                            stackQueue[top] = j;
                            nk++;
                            mas[nk] = j;
                            kol = kol + u2j - u1j + 1;
                            if (yp0 > ymax)
                                ymax = yp0;
                            if (u1j < umin)
                                umin = u1j;
                            if (u2j > umax)
                                umax = u2j;
                            if (j == first)
                            {
                                p1[yp0] = j + 1;
                                first++;
                            }
                        }
                    }
                }

                // Called once per component, after the stack is empty and the component's bounds
                // and area are final.
                Kob(matrix, minSquare, maxSquare, minWidth, maxWidth, minHeight, maxHeight, ux1, ux2, yy, begin, end,
                    nxt, nyt, vxt, vyt, cx, pl, umax, umin, ymax, ymin, kol, nk, mas, u1, yp, u2, ref kob, ref ukn);
            }

            return kob;
        }


        /// <summary>
        /// Applies the size filter to one component. If it is too small in area, height or width,
        /// its pixels are whitened in the matrix. If it is within all the maximums, its runs and
        /// box are appended to the output arrays. Any other component is neither recorded nor
        /// erased.
        /// </summary>
        private static void Kob(Matrix matrix, int minSquare, int maxSquare, int minWidth, int maxWidth, int minHeight,
            int maxHeight, int[] ux1, int[] ux2, int[] yy, int[] obp1, int[] obp2, int[] nxt, int[] nyt, int[] vxt,
            int[] vyt, double[] cx, int[] pl, int maxx, int minx, int maxy, int miny, int kolt, int nnk, int[] nomk,
            int[] u1, int[] yp, int[] u2, ref int kob, ref int ukn)
        {
            // `dx` and `dy` are the extents minus one. For example, a blob spanning columns 10..17
            // has dx=7, so with minWidth=2 a blob at most three pixels wide is discarded.
            int dx = maxx - minx;
            int dy = maxy - miny;

            var data = matrix.Data;

            // Whitening small blobs removes them from the matrix before classification, so they
            // also disappear for any later pass.
            if (kolt <= minSquare || dy <= minHeight || dx <= minWidth)
            {
                var width = matrix.Width;
                for (int j = 0; j <= nnk; j++)
                {
                    var k = nomk[j];
                    for (int j1 = u1[k] + yp[k] * width, j2 = u2[k] + yp[k] * width; j1 <= j2; j1++)
                    {
                        data[j1] = 255;
                    }
                }

                return;
            }

            // The upper limits are strict, so a blob with area equal to `maxSquare` is kept dark
            // in the matrix but produces no symbol.
            if (kolt < maxSquare && dy < maxHeight && dx < maxWidth)
            {
                kob = kob + 1;
                // `begin` and `end` record this component's slice of the flattened run arrays. The
                // runs are copied in flood order, not sorted by row.
                obp1[kob] = ukn + 1;
                for (int j = 0; j <= nnk; j++)
                {
                    ukn = ukn + 1;
                    var k = nomk[j];
                    ux1[ukn] = u1[k];
                    ux2[ukn] = u2[k];
                    yy[ukn] = yp[k];
                }

                obp2[kob] = ukn;
                pl[kob] = kolt;
                nxt[kob] = maxx;
                vxt[kob] = minx;
                nyt[kob] = maxy;
                vyt[kob] = miny;
                // This is the box midpoint: minx=10 and maxx=17 give 13.5.
                cx[kob] = 0.5 * (minx + maxx);
            }
        }

        /// <summary>
        /// Walks `matrix.Data` row-major through a raw pointer, advancing w bytes per row, so the
        /// buffer must hold at least Width×Height bytes with no row padding.
        /// </summary>
        private static unsafe int GetUk(Matrix matrix, byte threshold, int[] yp, int[] u1, int[] u2, int[] p1, int[] p2)
        {
            //Unite horizontal arrays within single line, save them and numbers into u1, u2 & yp.
            //p1 & p2 contains first-index & last-index of each line in arrays

            var uk = -1;
            var w = matrix.Width;
            var h = matrix.Height;
            // The array is pinned only while it is being scanned; the pointer does not outlive the
            // fixed block.
            fixed (byte* data = matrix.Data)
            {
                var pixel = data;
                for (var j = 0; j < h; j++)
                {
                    bool strk = false;
                    // Captured before the row is scanned, so a row without dark pixels ends up
                    // with first = last + 1 and any loop from first to last over it runs zero
                    // times.
                    int firstInLine = uk + 1;
                    for (var i = 0; i < w; i++, pixel++)
                    {
                        // A light-to-dark transition opens a run. For example, with threshold 128,
                        // the row 255,10,10,255,10 gives the runs 1..2 and 4..4.
                        if (!strk && *pixel < threshold)
                        {
                            strk = true;
                            uk++;
                            yp[uk] = j;
                            u1[uk] = i;
                            continue;

                        }

                        // The first light pixel closes the run at the previous column.
                        if (strk && *pixel >= threshold)
                        {
                            strk = false;
                            u2[uk] = i - 1;
                        }
                    }

                    // A run still open at the row end is closed at w-1, so runs never wrap onto
                    // the next row.
                    if (strk)
                    {
                        u2[uk] = w - 1;
                    }

                    p1[j] = firstInLine;
                    p2[j] = uk;
                }
            }

            return uk;
        }
        
        /// <summary>
        /// 0.5^0.5 = 1/√2, the scale for projecting onto the two diagonal axes, (x−dy)/√2 and
        /// (x+dy)/√2.
        /// </summary>
        static readonly double SQRTUE = Math.Pow (0.5, 0.5);
        

        // Вычисление характеристических признаков каждого элементарного символа 
        // для нового алгоритма распознавания
        private static double[] CalculateFeatures2(int kob, int[] ux1, int[] ux2, int[] yy,
            int[] begin, int[] end, int[] plos) {

            // Coefficient pairs for the fixed projection directions used in the spread loop below.
            var VT1 = AlgConstants.VT1;
            var VT2 = AlgConstants.VT2;
            
            // 39 values per component: eight groups of four (one per half-plane about the
            // centroid: up, down, left, right and the two halves of each diagonal), plus seven
            // global values.
            var result = new double[(kob+1) * 39];
            int line = 0;

            for(int k = 0; k < kob + 1; k++)
            {
                int j1 = begin[k];
                int j2 = end[k];
                var xocsr = 0d; 
                var yocsr = 0d;
                var nk = plos[k];
                /* расчет координат центра тяжести */
                for(int j = j1; j <= j2; j++)
                {
                    int jj1 = ux1[j];
                    int jj2 = ux2[j];
                    int kl = jj2 - jj1 + 1;
                    // (jj1+jj2)·kl/2 is the sum of the x coordinates in the run. For example, run
                    // 2..4 gives 6·3/2 = 9 = 2+3+4.
                    xocsr = xocsr + (jj2 + jj1) * kl / 2d;
                    yocsr = yocsr + yy[j] * kl;
                }

                // `nk` is the pixel area recorded by `Kob`, so this gives the centroid.
                xocsr = xocsr / nk;
                yocsr = yocsr / nk;
                /*Очистка */
                double ii = 0, af = 0;
                double ym1 = 0, yp1 = 0, xo = 0, xp = 0, ymin = 0, ymax = 0, hy1 = 0, hy2 = 0;
                double x1l = 0, x1r = 0, xn = 0, xl = 0, xet0 = 0, xet = 0, hs2 = 0, h1 = 0;
                double d1n = 0, d1p = 0, d1sn = 0, d1sp = 0, d1min = 0, d1max = 0, d1qn = 0, d1qp = 0;
                double d2n = 0, d2p = 0, d2sn = 0, d2sp = 0, d2min = 0, d2max = 0, d2qn = 0, d2qp = 0;
                double x1min = double.MaxValue;
                double x1max = double.MinValue;
                double x1pr = 0.0;

                // Holds the distance from the centroid for each pixel; it is filled in pixel
                // order, exactly `nk` entries.
                var rast = new double[nk];
                int iii = 0;

                // Расчет характеритстических признаков
                for(int jj = j1; jj <= j2; jj++)
                {
                    /* Расчет моментов*/
                    var lx = ux1[jj];
                    var rx = ux2[jj];
                    var kol = rx - lx + 1;
                    var dy = yy[jj] - yocsr;
                    var dyy = dy * dy;
                    // `ii` ends up as the polar second moment: the row term is added once per
                    // pixel here, and the column term per pixel below.
                    ii += dyy * kol;
                    if(dy <= 0)
                    {
                        ym1 = ym1 + kol;
                        xo = xo + dy * kol;
                        hy1 += dyy * kol;
                        if (dy < ymin) 
                            ymin = dy;
                    }
                    else
                    {
                        yp1 = yp1 + kol;
                        xp = xp + dy * kol;
                        hy2 += dyy * kol;
                        if(dy > ymax)
                            ymax = dy;
                    }

                    // Distances are checked only at the run endpoints, which is enough to find the
                    // maximum radius, because along a horizontal segment the farthest point is an
                    // endpoint.
                    var r = Math.Sqrt((lx - xocsr) * (lx - xocsr) + dyy);

                    if (x1pr < r)
                        x1pr = r;

                    var r1 = Math.Sqrt((rx - xocsr) * (rx - xocsr) + dyy);
                    if (x1pr < r1)
                        x1pr = r1;


                    // Per-pixel pass: distance sums, left (x≤0) versus right (x>0) statistics, and
                    // the same split along both diagonals.
                    for(int i = lx; i <= rx; i++) {

                        var x = i - xocsr;
                        var x1 = x * x;
                        ii = ii + x1;
                        double rrr = Math.Sqrt(x1 + dyy);
                        af = af + rrr;
                        rast[iii] = rrr;
                        iii = iii + 1;
                        if(x <= 0)
                        {
                            x1l = x1l + 1;
                            xn = xn + x;
                            hs2 = hs2 + x1;
                            if(x < xet0)
                                xet0 = x;
                        }
                        else
                        {
                            x1r = x1r + 1;
                            xl = xl + x;
                            h1 = h1 + x1;
                            if(x > xet)
                                xet = x;
                        }

                        // Signed coordinates on axes rotated by 45°; each diagonal is split at
                        // zero into a non-positive half and a positive half, like the other
                        // splits.
                        var x11 = SQRTUE * (x - dy);
                        var x12 = SQRTUE * (x + dy);
                        var hh = x11 * x11;
                        var hhy = x12 * x12;

                        if (x11 <= 0) {
                            d1n = d1n + 1;
                            d1sn = d1sn + x11;
                            d1qn += hh;
                            if(x11 < d1min)
                                d1min = x11;
                        }
                        else
                        {
                            d1p = d1p + 1;
                            d1sp = d1sp + x11;
                            d1qp = d1qp + hh;
                            if(x11 > d1max)
                                d1max = x11;
                        }

                        if(x12 <= 0)
                        {
                            d2n = d2n + 1;
                            d2sn = d2sn + x12;
                            d2qn = d2qn + hhy;
                            if(x12 < d2min)
                                d2min = x12;
                        }
                        else
                        {
                            d2p = d2p + 1;
                            d2sp = d2sp + x12;
                            d2qp = d2qp + hhy;
                            if(x12 > d2max)
                                d2max = x12;
                        }
                    }
                }

                /* Вычисление признаков */
                var xmo = ii / nk;
                var xm2 = af / nk;
                // A single-pixel object has every distance 0, so both means would be 0; replacing
                // them with 1 keeps the normalizing divisions finite.
                if (xmo == 0)
                    xmo = 1;
                if (xm2 == 0)
                    xm2 = 1;

                result[line++] = ym1 / nk;
                // Each group holds the half's area fraction, its mean offset, its extreme offset
                // and its second moment, with the offsets divided by the mean radius `xm2` and the
                // moment by `xmo`. A strictly positive half can be empty, as the lower half is for
                // a one-row object; its ratios are then 0/0 and evaluate to NaN in double
                // arithmetic.
                result[line++] = -xo / (ym1 * xm2);
                result[line++] = -ymin / xm2;
                result[line++] = hy1 / (ym1 * xmo);

                result[line++] = yp1 / nk;
                result[line++] = xp / (yp1 * xm2);
                result[line++] = ymax / xm2;
                result[line++] = hy2 / (yp1 * xmo);

                result[line++] = x1l / nk;
                result[line++] = -xn / (x1l * xm2);
                result[line++] = -xet0 / xm2;
                result[line++] = hs2 / (x1l * xmo);

                result[line++] = x1r / nk;
                result[line++] = xl / (x1r * xm2);
                result[line++] = xet / xm2;
                result[line++] = h1 / (x1r * xmo);
                
                result[line++] = d1p / nk;
                result[line++] = d1sp / (d1p * xm2);
                result[line++] = d1max / xm2;
                result[line++] = d1qp / (d1p * xmo);

                result[line++] = d1n / nk;
                result[line++] = -d1sn / (d1n * xm2);
                result[line++] = -d1min / xm2;
                result[line++] = d1qn / (d1n * xmo);

                result[line++] = d2n / nk;
                result[line++] = -d2sn / (d2n * xm2);
                result[line++] = -d2min / xm2;
                result[line++] = d2qn / (d2n * xmo);

                result[line++] = d2p / nk;
                result[line++] = d2sp / (d2p * xm2);
                result[line++] = d2max / xm2;
                result[line++] = d2qp / (d2p * xmo);

                // The seed run's left end is a pixel of the object, so its projection is a valid
                // starting value for both max and min.
                var x0 = ux1[j1];
                var y0 = yy[j1];
                
                //Поворот на фиксированые углы
                for(var n1 = 0; n1 < VT1.Length; n1++)
                {
                    var g1 = VT1[n1];
                    var g2 = VT2[n1];
                    // Projects onto g1·x + g2·y. Only run endpoints are tested, because a linear
                    // function on a horizontal span reaches its extremes at the endpoints.
                    var ih2 = g1 * x0 + g2 * y0;
                    var il2 = ih2;
                    for(int jj = j1; jj <= j2; jj++)
                    {
                        var d11 = g2 * yy[jj];
                        var d12 = g1 * ux1[jj] + d11;
                        // `else if` is enough here: both bounds start at the same value, so a
                        // projection cannot exceed the max and undercut the min at once.
                        if(d12 > ih2)
                            ih2 = d12;
                        else if(d12 < il2)
                            il2 = d12;
                        d12 = g1 * ux2[jj] + d11;
                        if(d12 > ih2)
                            ih2 = d12;
                        else if(d12 < il2)
                            il2 = d12;
                    }

                    // The object's extent along this direction; `x1min` and `x1max` keep the
                    // narrowest and widest extents over all the directions.
                    var m = ih2 - il2;

                    if(m < x1min)
                        x1min = m;
                    if(m > x1max)
                        x1max = m;
                }

                // `dop` is the root-mean-square radius, and `dopp` below is the mean absolute
                // deviation of the pixel radii from their mean.
                var dop = Math.Sqrt(xmo);
                var dopp = 0.0;
                for(var n1 = 0; n1 < rast.Length; n1++)
                    dopp = dopp + Math.Abs(rast[n1] - xm2);

                dopp = dopp / nk;

                /* Характеристические признаки помещаемые в общий массив */
                result[line++] = x1min / x1max;
                // Area divided by the squared mean radius, the narrowest and widest extents, the
                // maximum radius, the RMS radius and the radius deviation are all scaled by `xm2`,
                // which makes them independent of symbol size.
                result[line++] = nk / (xm2 * xm2);
                result[line++] = x1min / xm2;
                result[line++] = x1max / xm2;
                result[line++] = x1pr / xm2;
                result[line++] = dop / xm2;
                result[line++] = dopp / xm2;

            }

            return result;

        }

        // Вычисление характеристических признаков каждого элементарного символа
        // для старого алгоритма распознавания
        private static double[] CalculateFeatures3(int kob, int[]   ux1, int[] ux2,
            int[] yy, int[] begin, int[] end, int[] plos) {

            // 26 values per component. The half-plane splits here use ≤0 and ≥0, so pixels lying
            // on an axis count in both halves; each half therefore holds at least one pixel, and
            // these ratios avoid 0/0.
            var result = new double[(kob+1) * 26];
            var line = 0;
            
            for(int mk = 0; mk < kob + 1; mk++)
            {
                int j1 = begin[mk];
                int j2 = end[mk];
                double xocsr = 0;
                double yocsr = 0; //Расчет центра тяжести символа
                for(int j = j1; j <= j2; j++)
                {
                    int jj1 = ux1[j];
                    int jj2 = ux2[j];
                    var lm = jj2-jj1 + 1;
                    xocsr = xocsr + (jj2 + jj1) * lm/2d;
                    yocsr = yocsr + yy[j] * lm;
                }

                var nk = plos[mk];
                xocsr = xocsr / nk;
                yocsr = yocsr / nk;

                double ii = 0, af = 0;
                double ym1 = 0, yp1 = 0, xp = 0, iloy = 0, ilox = 0;
                double km = 0, zh = 0, sf = 0, xn = 0, xe = 0, xet = 0;
                double d1n = 0, d1p = 0, d1sn = 0, d1min = 0, d1max = 0;
                double d2n = 0, d2p = 0, d2sn = 0, d2sp = 0, d2min = 0, d2max = 0;
                double x1pr = 0;
                int jjj = 0;
                var rast = new double[nk];
                
                for(var j = j1; j <= j2; j++)
                {
                    var ldx = ux1[j];
                    var rdx = ux2[j];
                    var kol = rdx - ldx + 1;
                    var dy = yy[j]-yocsr;
                    var dyy = dy * dy;
                    ii = ii + dyy * kol;
                    // Upper and lower halves keep only the area fraction and the extreme offset,
                    // except the lower half, which also keeps its mean offset.
                    if(dy <= 0) {
                        ym1 = ym1 + kol;
                        if(dy < iloy)
                            iloy = dy;
                    }
                    if(dy >= 0) {
                        yp1 = yp1 + kol;
                        xp = xp + dy * kol;
                        if(dy > ilox)
                            ilox = dy;
                    }

                    var r0 = Math.Sqrt((ldx - xocsr) * (ldx - xocsr) + dyy);
                    if(x1pr < r0)
                        x1pr = r0;
                    var r1 = Math.Sqrt((rdx - xocsr) * (rdx - xocsr) + dyy);
                    if(x1pr < r1)
                        x1pr = r1;

                    for(var i = ldx; i <= rdx; i++)
                    {
                        var x = i - xocsr;
                        var x1 = x * x;
                        ii = ii + x1;
                        var r = Math.Sqrt(x1 + dyy);
                        af = af + r;
                        rast[jjj] = r;
                        jjj = jjj + 1;

                        // `km`/`sf`/`xe` describe the left half and `zh`/`xn`/`xet` the right
                        // half; a pixel whose x is exactly zero is counted in both.
                        if(x <= 0)
                        {
                            km = km + 1;
                            sf = sf + x;
                            if(x < xe)
                                xe = x;
                        }
                        if(x >= 0)
                        {
                            zh = zh + 1;
                            xn = xn + x;
                            if(x > xet)
                                xet = x;
                        }

                        var xo1 = SQRTUE * (x-dy);
                        var xp1 = SQRTUE * (x + dy);
                        // Along the first diagonal, the negative side keeps its count, sum and
                        // minimum, while the positive side keeps only its count and maximum.
                        if(xo1 <= 0) {
                            d1n = d1n + 1;
                            d1sn = d1sn + xo1;
                            if(xo1 < d1min)
                                d1min = xo1;
                        }
                        if(xo1 >= 0)
                        {
                            d1p = d1p + 1d;
                            if(xo1 > d1max)
                                d1max = xo1;
                        }

                        if(xp1 <= 0)
                        {
                            d2n = d2n + 1d;
                            d2sn = d2sn + xp1;
                            if(xp1 < d2min)
                                d2min = xp1;
                        }
                        if(xp1 >= 0)
                        {
                            d2p = d2p + 1d;
                            d2sp = d2sp + xp1;
                            if(xp1 > d2max)
                                d2max = xp1;
                        }  
                    }
                }


                var xm0 = ii / nk;
                var xm2 = af / nk;
                // Same zero guard as the 39-feature version, for objects whose pixels all lie at
                // the centroid.
                if (xm0 == 0d)
                    xm0 = 1d;
                if (xm2 == 0d) 
                    xm2 = 1d;

                // Values are written in a fixed order that a 26-input model depends on, so any
                // reordering changes the model's inputs.
                result[line++] = ym1 / nk;
                result[line++] = -iloy / xm2;

                result[line++] = yp1 / nk;
                result[line++] = xp / (yp1 * xm2);
                result[line++] = ilox / xm2;

                result[line++] = km / nk;
                result[line++] = -sf / (km * xm2);
                result[line++] = -xe / xm2;

                result[line++] = zh / nk;
                result[line++] = xn / (zh * xm2);
                result[line++] = xet / xm2;

                result[line++] = d1p / nk;
                result[line++] = d1max / xm2;

                result[line++] = d1n / nk;
                result[line++] = -d1sn / (d1n * xm2);
                result[line++] = -d1min / xm2;

                result[line++] = d2n / nk;
                result[line++] = -d2sn / (d2n * xm2);
                result[line++] = -d2min / xm2;

                result[line++] = d2p / nk;
                result[line++] = d2sp / (d2p * xm2);
                result[line++] = d2max / xm2;

                // Global values: area over squared mean radius, maximum radius, then RMS radius
                // over mean radius, all scaled by `xm2`.
                result[line++] = nk / (xm2 * xm2);
                result[line++] = x1pr / xm2;
                result[line++] = Math.Sqrt(xm0) / xm2;

                var x111 = 0.0;

                for(int j = 0; j < rast.Length; j++)
                    x111 = x111 + Math.Abs(rast[j] - xm2);

                // This is the mean absolute deviation of the radii divided by the mean radius, the
                // same quantity as `dopp / xm2` in the 39-feature set.
                result[line++] = x111 / nk / xm2;

            }

            return result;

        }
    }
}
