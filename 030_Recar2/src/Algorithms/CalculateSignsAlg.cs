/*
 * Turns one connected shape, given as vertical pixel runs, into a fixed-length vector of shape
 * features written into a caller's array from offset on. Both methods first find the centroid,
 * then walk every pixel once, measuring its offset from the centroid along the two axes and the
 * two 45-degree diagonals and collecting per-half counts, sums, extremes and squared sums.
 * Length-like features are divided by the mean pixel distance from the centroid, so they depend
 * little on the shape's size. CalculateSigns writes ParamsCount values and adds projection widths
 * over the directions in AlgConstants; CalculateSignsLite writes a reduced set of ParamsCountLite
 * values.
 */
using AlgConstants = Recar2.IXRINO.AlgConstants;
using System;

namespace Recar2.Algorithms
{
    internal static class CalculateSignsAlg
    {
        /// <summary>
        /// Number of values CalculateSigns writes: 8 halves times 4 statistics, plus 7 global
        /// values. MathModelClassifier picks the method by matching its model's input count against
        /// this and ParamsCountLite.
        /// </summary>
        public const int ParamsCount = 39;
        /// <summary>
        /// Number of values CalculateSignsLite writes: 22 half-plane statistics plus 4 global
        /// values.
        /// </summary>
        public const int ParamsCountLite = 26;
        
        /// <summary>
        /// 1/√2, about 0.7071; scaling x - y and x + y by it rotates an offset by 45 degrees
        /// without changing its length, so diagonal offsets stay comparable with axis offsets.
        /// </summary>
        private static readonly double MN = Math.Pow(0.5, 0.5);
        
        /// <summary>
        /// The vector must have room for ParamsCount values from offset; offset is a local copy, so
        /// the caller's value is not advanced. flatObject needs at least one line, as Lines[0] is
        /// read below, and Square must equal the total pixels in its runs, since one distance per
        /// pixel is stored in an array of that size.
        /// </summary>
        public static void CalculateSigns(FlatObject<VerticalLine> flatObject, double[] vector, int offset = 0)
        {
            // VT1[i] and VT2[i] pair up as the Y and X coefficients of one projection direction,
            // so VT2 needs at least as many entries as VT1.
            double[] VT1 = AlgConstants.VT1;
            double[] VT2 = AlgConstants.VT2;

            double meanY = 0;
            double meanX = 0;
            // Sums pixel coordinates run by run: a run from Y1 to Y2 has yCount pixels whose Y
            // values sum to (Y1+Y2)*yCount/2, and each of them sits at column X.
            foreach (VerticalLine line in flatObject.Lines)
            {
                int y1 = line.Y1;
                int y2 = line.Y2;
                int yCount = y2 - y1 + 1;

                meanY += (y2 + y1) * yCount / 2.0;
                meanX += line.X * yCount;
            }

            // Example: one run at X=5 from Y1=0 to Y2=2 gives sums 3 and 15 over p=3 pixels, so
            // meanY=1 and meanX=5.
            int p = flatObject.Square;
            meanY /= p;
            meanX /= p;

            // meanXError collects the squared distance of every pixel from the centroid; e_r_Sum
            // collects the plain distances.
            double meanXError = 0;
            double e_r_Sum = 0;

            // Each group below gathers, for one half of the plane, the pixel count, the signed
            // offset sum, the farthest offset and the squared offset sum. The minimum and maximum
            // trackers start at 0 because every member of a half lies on the matching side of 0.
            double lCount = 0;
            double lXSum = 0;
            double lXMin = 0;
            double lMomentum = 0;

            double rCount = 0;
            double rXSum = 0;
            double rXMax = 0;
            double rMomentum = 0;

            double upCount = 0;
            double upYSum = 0;
            double upYMin = 0;
            double upMomentum = 0;

            double downCount = 0;
            double downYSum = 0;
            double downYMax = 0;
            double downMomentum = 0;

            double urCount = 0;
            double urXSum = 0;
            double urMin = 0;
            double urMomentum = 0;

            double ulCount = 0;
            double ulXSum = 0;
            double ulMin = 0;
            double ulMomentum = 0;

            double drCount = 0;
            double drYSum = 0;
            double drMax = 0;
            double drMomentum = 0;

            double dlCount = 0;
            double dlYSum = 0;
            double dlMax = 0;
            double dlMomentum = 0;

            // Extremes of the projection widths over all VT directions, filled by the loop after
            // the per-pixel pass.
            double sdMin = double.MaxValue;
            double sdMax = double.MinValue;

            double maxDistance = 0;        

            // One distance from the centroid per pixel, kept for the mean-absolute-deviation
            // feature computed once the mean distance is known.
            double[] e_r_Array = new double[p];
            int e_r_iterator = 0;
            foreach (VerticalLine line in flatObject.Lines)
            {
                int y1 = line.Y1;
                int y2 = line.Y2;
                int yCount = y2 - y1 + 1;

                // y is the column offset from meanX; it is shared by every pixel of the run, so
                // the left/right statistics are weighted by yCount instead of being added per
                // pixel.
                double y = (double)line.X - meanX;
                double y2Err = y * y;
                meanXError += y2Err * yCount;

                // Offsets of exactly 0 fall into both halves here and in every split below, so the
                // two counts of a pair can sum to more than p.
                if( y <= 0)
                {
                    lCount += yCount;
                    lXSum += y * yCount;
                    lMomentum += y2Err * yCount;

                    if(y < lXMin)
                        lXMin = y;
                }
                if( y >= 0 )
                {
                    rCount += yCount;
                    rXSum += y * yCount;
                    rMomentum += y2Err * yCount;

                    if(y > rXMax)
                        rXMax = y;
                }

                // Distance from the centroid is greatest at one end of a straight run, so checking
                // only Y1 and Y2 gives the largest distance over every pixel.
                double y1x = Math.Sqrt((y1 - meanY) * (y1 - meanY) + y2Err);
                if (maxDistance < y1x) { maxDistance = y1x; }
                double y2x = Math.Sqrt((y2 - meanY) * (y2 - meanY) + y2Err);
                if (maxDistance < y2x) { maxDistance = y2x; }

                for (int j = y1; j <= y2; j++)
                {
                    double x = (j - meanY);
                    double x2Err = x * x;

                    // Adds the row part of this pixel's squared distance; the column part was
                    // added for the whole run above.
                    meanXError += x2Err;
                    double xy = Math.Sqrt(x2Err + y2Err);
                    e_r_Sum += xy;
                    e_r_Array[e_r_iterator] = xy;
                    e_r_iterator++;

                    if (x <= 0)
                    {
                        upCount++;
                        upYSum += x;
                        upMomentum += x2Err;
                        if (x < upYMin)
                            upYMin = x;
                    }
                    if (x >= 0)
                    {
                        downCount++;
                        downYSum += x;
                        downMomentum += x2Err;
                        if (x > downYMax)
                            downYMax = x;
                    }

                    // e1 and e2 are the offsets along the two diagonals. Example: x=2, y=0 gives
                    // e1 = e2 ≈ 1.414, while x=1, y=1 gives e1=0 and e2 ≈ 1.414.
                    double e1 = MN * (x - y);
                    double e2 = MN * (x + y);
                    double e1Err = e1 * e1;
                    double e2Err = e2 * e2;
                    if (e1 <= 0)
                    {
                        urCount++;
                        urXSum += e1;
                        urMomentum += e1Err;
                        if (e1 < urMin)
                            urMin = e1;
                    }
                    if (e1 >= 0)
                    {
                        dlCount++;
                        dlYSum += e1;
                        dlMomentum += e1Err;
                        if (e1 > dlMax)
                            dlMax = e1;
                    }
                    if (e2 <= 0)
                    {
                        ulCount++;
                        ulXSum += e2;
                        ulMomentum += e2Err;
                        if( e2 < ulMin )
                            ulMin = e2;
                    }
                    if( e2 >= 0 )
                    {
                        drCount++;
                        drYSum += e2;
                        drMomentum += e2Err;
                        if( e2 > drMax )
                            drMax = e2;
                    }
                }
            }

            // wNormXErr is the mean squared distance from the centroid and wNormYErr the mean
            // distance; a single pixel makes both 0, and they are set to 1 so the divisions below
            // stay finite.
            double wNormXErr = meanXError / p;
            double wNormYErr = e_r_Sum / p;

            if (wNormXErr == 0) { wNormXErr = 1; }
            if (wNormYErr == 0) { wNormYErr = 1; }

            // For each half, in the order up, down, left, right, ur, dl, ul, dr: share of pixels,
            // mean distance into the half over the mean radius, farthest distance over the mean
            // radius, and mean squared distance over the mean squared radius. Negative halves are
            // negated so all values are non-negative. Example for the 3-pixel run: up holds x=-1
            // and x=0, giving 2/3, then 1/(2*2/3)=0.75, 1/(2/3)=1.5 and 1/(2*2/3)=0.75.
            vector[offset++] = upCount / p;
            vector[offset++] = -upYSum / (upCount * wNormYErr);
            vector[offset++] = -upYMin / wNormYErr;
            vector[offset++] = upMomentum / (upCount * wNormXErr);

            vector[offset++] = downCount / p;
            vector[offset++] = downYSum / (downCount * wNormYErr);
            vector[offset++] = downYMax / wNormYErr;
            vector[offset++] = downMomentum / (downCount * wNormXErr);

            vector[offset++] = lCount / p;
            vector[offset++] = -lXSum / (lCount * wNormYErr);
            vector[offset++] = -lXMin / wNormYErr;
            vector[offset++] = lMomentum / (lCount * wNormXErr);

            vector[offset++] = rCount / p;
            vector[offset++] = rXSum / (rCount * wNormYErr);
            vector[offset++] = rXMax / wNormYErr;
            vector[offset++] = rMomentum / (rCount * wNormXErr);

            vector[offset++] = urCount / p;
            vector[offset++] = -urXSum / (urCount * wNormYErr);
            vector[offset++] = -urMin / wNormYErr;
            vector[offset++] = urMomentum / (urCount * wNormXErr);

            vector[offset++] = dlCount / p;
            vector[offset++] = dlYSum / (dlCount * wNormYErr);
            vector[offset++] = dlMax / wNormYErr;
            vector[offset++] = dlMomentum / (dlCount * wNormXErr);

            vector[offset++] = ulCount / p;
            vector[offset++] = -ulXSum / (ulCount * wNormYErr);
            vector[offset++] = -ulMin / wNormYErr;
            vector[offset++] = ulMomentum / (ulCount * wNormXErr);

            vector[offset++] = drCount / p;
            vector[offset++] = drYSum / (drCount * wNormYErr);
            vector[offset++] = drMax / wNormYErr;
            vector[offset++] = drMomentum / (drCount * wNormXErr);

            // For each direction, projects the shape onto vt1*Y + vt2*X and records the width of
            // that projection. Only run ends are projected because the projection is linear along
            // a run, so its extremes fall at Y1 or Y2.
            for (int i = 0; i < VT1.Length; i++)
            {
                VerticalLine vl = flatObject.Lines[0];
                double vt1 = VT1[i];
                double vt2 = VT2[i];
                double minY;
                double maxY;

                // Despite their names, minY tracks the largest projection and maxY the smallest,
                // so diff below is the non-negative width. The else is enough because a value
                // above the current largest cannot also be below the smallest.
                minY = maxY = vt1 * vl.Y1 + vt2 * vl.X;

                foreach (VerticalLine line in flatObject.Lines)
                {
                    double tmpY = vt2 * line.X;

                    double y = vt1 * line.Y1 + tmpY;
                    if (y > minY)
                        minY = y;
                    else if (y < maxY)
                        maxY = y;

                    y = vt1 * line.Y2 + tmpY;
                    if (y > minY)
                        minY = y;
                    else if (y < maxY)
                        maxY = y;
                }

                double diff = minY - maxY;

                // sdMin and sdMax end as the narrowest and widest projection widths over all
                // directions.
                if (diff < sdMin)
                    sdMin = diff;
                if (diff > sdMax)
                    sdMax = diff;
            }

            double std = 0d;

            // Mean absolute deviation of the per-pixel distance from the mean distance.
            foreach (double f in e_r_Array)
            {
                std += Math.Abs(f - wNormYErr);
            }
            std /= p;

            // Global values: width ratio (1 when the widest projection is 0), pixel count over
            // squared mean radius, narrowest width, widest width, farthest pixel distance,
            // root-mean-square radius and the radius deviation, the last five over the mean
            // radius.
            vector[offset++] = sdMax == 0 ? 1 : sdMin / sdMax;
            vector[offset++] = p / (wNormYErr * wNormYErr);
            vector[offset++] = sdMin / wNormYErr;
            vector[offset++] = sdMax / wNormYErr;
            vector[offset++] = maxDistance / wNormYErr;
            vector[offset++] = Math.Sqrt(wNormXErr) / wNormYErr;
            vector[offset++] = std / wNormYErr;
        }

        /// <summary>
        /// Same passes as CalculateSigns, but keeps only 22 half-plane statistics (no squared sums,
        /// and no mean offset for the up and ur halves) and 4 global values, skipping the VT
        /// projections; vector needs room for ParamsCountLite values from offset.
        /// </summary>
        public static void CalculateSignsLite(FlatObject<VerticalLine> flatObject, double[] vector, int offset = 0)
        {
            double meanY = 0;
            double meanX = 0;
            foreach (VerticalLine line in flatObject.Lines)
            {
                int y1 = line.Y1;
                int y2 = line.Y2;
                int yCount = y2 - y1 + 1;

                meanY += (y2 + y1) * yCount / 2.0;
                meanX += line.X * yCount;
            }

            // As above, Square is taken as the pixel count and sizes the per-pixel distance array.
            int p = flatObject.Square;
            meanY /= p;
            meanX /= p;

            double lCount = 0;
            double lXSum = 0;
            double lXMin = 0;

            double rCount = 0;
            double rXSum = 0;
            double rXMax = 0;

            double upCount = 0;
            double upYMin = 0;

            double downCount = 0;
            double downYSum = 0;
            double downYMax = 0;

            double urCount = 0;
            double urMin = 0;

            double ulCount = 0;
            double ulXSum = 0;
            double ulMin = 0;

            double drCount = 0;
            double drYSum = 0;
            double drMax = 0;

            double dlCount = 0;
            double dlYSum = 0;
            double dlMax = 0;

            double maxDistance = 0;

            double e_r_Sum = 0;
            double meanXError = 0;

            double[] e_r_Array = new double[p];
            int e_r_iterator = 0;
            foreach (VerticalLine line in flatObject.Lines)
            {
                int y1 = line.Y1;
                int y2 = line.Y2;
                int yCount = y2 - y1 + 1;

                // The column offset is shared by the whole run, so left/right counts and sums are
                // weighted by yCount; zero offsets count in both halves.
                double y = (double)line.X - meanX;
                double y2Err = y * y;
                meanXError += y2Err * yCount;

                if (y <= 0)
                {
                    lCount += yCount;
                    lXSum += y * yCount;

                    if (y < lXMin)
                        lXMin = y;
                }
                if (y >= 0)
                {
                    rCount += yCount;
                    rXSum += y * yCount;

                    if (y > rXMax)
                        rXMax = y;
                }

                // Checking the two ends of each run is enough to find the pixel farthest from the
                // centroid.
                double y1x = Math.Sqrt((y1 - meanY) * (y1 - meanY) + y2Err);
                if (maxDistance < y1x) { maxDistance = y1x; }
                double y2x = Math.Sqrt((y2 - meanY) * (y2 - meanY) + y2Err);
                if (maxDistance < y2x) { maxDistance = y2x; }

                for (int j = y1; j <= y2; j++)
                {
                    double x = (j - meanY);
                    double x2Err = x * x;

                    meanXError += x2Err;
                    double xy = Math.Sqrt(x2Err + y2Err);
                    e_r_Sum += xy;
                    e_r_Array[e_r_iterator] = xy;
                    e_r_iterator++;

                    if (x <= 0)
                    {
                        upCount++;
                        if (x < upYMin)
                            upYMin = x;
                    }
                    if (x >= 0)
                    {
                        downCount++;
                        downYSum += x;
                        if (x > downYMax)
                            downYMax = x;
                    }

                    // Diagonal offsets rotated by 45 degrees with MN, split into halves as in
                    // CalculateSigns.
                    double e1 = MN * (x - y);
                    double e2 = MN * (x + y);
                    if (e1 <= 0)
                    {
                        urCount++;
                        if (e1 < urMin)
                            urMin = e1;
                    }
                    if (e1 >= 0)
                    {
                        dlCount++;
                        dlYSum += e1;
                        if (e1 > dlMax)
                            dlMax = e1;
                    }
                    if (e2 <= 0)
                    {
                        ulCount++;
                        ulXSum += e2;
                        if (e2 < ulMin)
                            ulMin = e2;
                    }
                    if (e2 >= 0)
                    {
                        drCount++;
                        drYSum += e2;
                        if (e2 > drMax)
                            drMax = e2;
                    }
                }
            }

            // Mean squared and mean plain distance from the centroid, forced to 1 when zero to
            // keep the divisions finite.
            double wNormXErr = meanXError / p;
            double wNormYErr = e_r_Sum / p;

            if (wNormXErr == 0) { wNormXErr = 1; }
            if (wNormYErr == 0) { wNormYErr = 1; }

            // The writing order defines the feature positions, so reordering changes what each
            // model input receives.
            vector[offset++] = upCount / p;
            vector[offset++] = -upYMin / wNormYErr;

            vector[offset++] = downCount / p;
            vector[offset++] = downYSum / (downCount * wNormYErr);
            vector[offset++] = downYMax / wNormYErr;

            vector[offset++] = lCount / p;
            vector[offset++] = -lXSum / (lCount * wNormYErr);
            vector[offset++] = -lXMin / wNormYErr;

            vector[offset++] = rCount / p;
            vector[offset++] = rXSum / (rCount * wNormYErr);
            vector[offset++] = rXMax / wNormYErr;

            vector[offset++] = urCount / p;
            vector[offset++] = -urMin / wNormYErr;

            vector[offset++] = dlCount / p;
            vector[offset++] = dlYSum / (dlCount * wNormYErr);
            vector[offset++] = dlMax / wNormYErr;

            vector[offset++] = ulCount / p;
            vector[offset++] = -ulXSum / (ulCount * wNormYErr);
            vector[offset++] = -ulMin / wNormYErr;

            vector[offset++] = drCount / p;
            vector[offset++] = drYSum / (drCount * wNormYErr);
            vector[offset++] = drMax / wNormYErr;

            double std = 0d;

            foreach (double f in e_r_Array)
            {
                std += Math.Abs(f - wNormYErr);
            }
            std /= p;

            // Global values: pixel count over squared mean radius, farthest distance,
            // root-mean-square radius and mean absolute deviation of the radius, the last three
            // over the mean radius.
            vector[offset++] = p / (wNormYErr * wNormYErr);
            vector[offset++] = maxDistance / wNormYErr;
            vector[offset++] = Math.Sqrt(wNormXErr) / wNormYErr;
            vector[offset++] = std / wNormYErr;
        }
    }
}
