/*
 * Turns a labelled object's pixel runs into a numeric feature vector normalised for size. Each
 * method first finds the pixel centroid, then walks every pixel to gather the mean squared
 * distance and the mean distance from it, plus per-half statistics for four splits through the
 * centroid: by column, by row and along the two diagonals. The full CalculateSigns writes 39
 * values, adding the narrowest and widest projection over 180 directions taken from AlgConstants;
 * CalculateSignsLite writes 26 and skips the projection scan. The collection overloads place each
 * object's vector back to back in one array.
 */
using System;
using System.Collections.Generic;

namespace Recar2.IXRINO
{
    internal static class CalculateSignsAlg
    {
        /// <summary>
        /// The full vector holds 32 half statistics plus 7 shape values; the lite vector holds 22
        /// plus 4.
        /// </summary>
        public const int ParamsCount = 39;
        public const int ParamsCountLite = 26;

        /// <summary>
        /// Square root of one half, about 0.7071; multiplying a sum or a difference of two offsets
        /// by it rotates them by 45 degrees without changing length.
        /// </summary>
        private static readonly double MN = Math.Pow(0.5, 0.5);

        /// <summary>
        /// Writes 39 values into x starting at offset, so x needs room for them. Square must equal
        /// the total run length, because it sizes dist and divides every sum.
        /// </summary>
        public static void CalculateSigns(FlatObject flatObject, double[] x, int offset = 0)
        {
            double[] VT1 = AlgConstants.VT1;
            double[] VT2 = AlgConstants.VT2;

            int featureIndex = offset;

            double averageY = 0;
            double averageX = 0;

            foreach (VerticalLine verticalLine in flatObject.VerticalLines)
            {
                int y1 = verticalLine.Y1;
                int y2 = verticalLine.Y2;
                int length = y2 - y1 + 1;

                // (y1 + y2) * length / 2 is the sum of the run's row numbers; e.g. rows 2..5 give
                // 7 * 4 / 2 = 14 = 2 + 3 + 4 + 5.
                averageY += (y2 + y1) * length / 2d;
                averageX += verticalLine.X * length;
            }

            int square = flatObject.Square;

            averageY /= square;
            averageX /= square;

            double moment = 0;
            double normMomen = 0;

            double M0YL = 0, M0YR = 0;
            double YL = 0, YR = 0;
            double Y2L = 0, Y2R = 0;
            double MinYL = 0, MaxYR = 0;

            double M0L = 0, M0R = 0;
            double MYL = 0, MYR = 0;
            double M2YL = 0, M2YR = 0;
            double MinXL = 0, MaxXR = 0;
            
            double M0LU = 0, M0RU = 0;
            double MYLU = 0, MYRU = 0;
            double M2YLU = 0, M2YRU = 0;
            double MinLU = 0, MaxRU = 0;
            
            double M0LL = 0, M0RL = 0;
            double MYLL = 0, MYRL = 0;
            double M2YLL = 0, M2YRL = 0;
            double MinLL = 0, MaxRL = 0;

            double minDist = double.MaxValue, maxDist = double.MinValue;
            double MaxLine = 0;

            // One slot per pixel, holding its distance to the centroid, used afterwards for the
            // spread value sk.
            double[] dist = new double[square];
            int index = 0;
            
            foreach (VerticalLine verticalLine in flatObject.VerticalLines)
            {
                int y1 = verticalLine.Y1;
                int y2 = verticalLine.Y2;
                int length = y2 - y1 + 1;

                double x_averageX = verticalLine.X - averageX;
                double x_averageX2 = x_averageX * x_averageX;

                // Every pixel of a run shares the same column offset, so its squared column term
                // is added once times length, while the row terms are added per pixel below.
                moment += x_averageX2 * length;
                // Pixels exactly on the centroid's column fall into both halves, because the tests
                // use <= and >=. Min and max start at 0, so they keep the farthest offset on each
                // side and stay 0 when a side holds nothing beyond the centre.
                if (x_averageX <= 0)
                {
                    M0L += length;
                    MYL += x_averageX * length;
                    M2YL += x_averageX2 * length;
                    
                    if (x_averageX < MinXL)
                        MinXL = x_averageX;
                }

                if (x_averageX >= 0)
                {
                    M0R += length;
                    MYR += x_averageX * length;
                    M2YR += x_averageX2 * length;

                    if (x_averageX > MaxXR)
                        MaxXR = x_averageX;
                }

                // Within one column the pixel farthest from the centroid is an end of the run, so
                // checking Y1 and Y2 gives the largest distance of any pixel.
                double MaxLineL = Math.Sqrt((y1 - averageY) * (y1 - averageY) + x_averageX2);
                if (MaxLine < MaxLineL)
                    MaxLine = MaxLineL;

                double MaxLineR = Math.Sqrt((y2 - averageY) * (y2 - averageY) + x_averageX2);
                if (MaxLine < MaxLineR)
                    MaxLine = MaxLineR;


                for (int y = y1; y <= y2; y++)
                {
                    double y_averageY = y - averageY;
                    double y_averageY2 = y_averageY * y_averageY;
                    moment += y_averageY2;
                    
                    double MaxLine1 = Math.Sqrt(y_averageY2 + x_averageX2);
                    normMomen += MaxLine1;
                    //масства расстояний от точек объекта до его центра масс.
                    dist[index] = MaxLine1;
                    index++;

                    if (y_averageY <= 0)
                    {
                        //Кол-во точек на вертикальной линии > центра масс
                        M0YL++;
                        //масса вертикали > центра масс
                        YL += y_averageY;
                        Y2L += y_averageY2;

                        if (y_averageY < MinYL)
                            MinYL = y_averageY;
                    }

                    if (y_averageY >= 0)
                    {
                        M0YR++;
                        YR += y_averageY;
                        Y2R += y_averageY2;

                        if (y_averageY > MaxYR)
                            MaxYR = y_averageY;
                    }

                    // Offsets rotated by 45 degrees, so MNy_ver splits the pixels across one
                    // diagonal and MNx_ver across the other; e.g. offsets x 1 and y 1 give MNy_ver
                    // 0 and MNx_ver about 1.414.
                    double MNy_ver = MN * (y_averageY - x_averageX);
                    double MNx_ver = MN * (y_averageY + x_averageX);

                    double MNy_gor = MNy_ver * MNy_ver;
                    double MNx_gor = MNx_ver * MNx_ver;

                    if (MNy_ver <= 0)
                    {
                        M0LU++;
                        MYLU += MNy_ver;
                        M2YLU += MNy_gor;

                        if (MNy_ver < MinLU)
                            MinLU = MNy_ver;
                    }

                    if (MNy_ver >= 0)
                    {
                        M0RU++;
                        MYRU += MNy_ver;
                        M2YRU += MNy_gor;
                        if (MNy_ver > MaxRU)
                            MaxRU = MNy_ver;
                    }

                    if (MNx_ver <= 0)
                    {
                        M0LL++;
                        MYLL += MNx_ver;
                        M2YLL += MNx_gor;
                        if (MNx_ver < MinLL)
                            MinLL = MNx_ver;
                    }

                    if (MNx_ver >= 0)
                    {
                        M0RL++;
                        MYRL += MNx_ver;
                        M2YRL += MNx_gor;
                        if (MNx_ver > MaxRL)
                            MaxRL = MNx_ver;
                    }
                }
            }

            // After the division, moment is the mean squared distance and normMomen the mean
            // distance from the centroid. Both are 0 for a one-pixel object, so they are set to 1
            // to keep the divisions below finite.
            moment /= square;
            normMomen /= square;

            if (moment == 0)
                moment = 1;
            if (normMomen == 0)
                normMomen = 1;
                
            // Each half gives four values: its share of pixels, its mean offset over the mean
            // distance, its extreme offset over the mean distance and its mean squared offset over
            // the mean squared distance. Sums for the negative halves are negated, so every value
            // comes out non-negative.
            x[featureIndex++] = M0YL / square;
            x[featureIndex++] = -YL / (M0YL * normMomen);
            x[featureIndex++] = -MinYL / normMomen;
            x[featureIndex++] = Y2L / (M0YL * moment);
            x[featureIndex++] = M0YR / square;
            x[featureIndex++] = YR / (M0YR * normMomen);
            x[featureIndex++] = MaxYR / normMomen;
            x[featureIndex++] = Y2R / (M0YR * moment);
            x[featureIndex++] = M0L / square;
            x[featureIndex++] = -MYL / (M0L * normMomen);
            x[featureIndex++] = -MinXL / normMomen;
            x[featureIndex++] = M2YL / (M0L * moment);
            x[featureIndex++] = M0R / square;
            x[featureIndex++] = MYR / (M0R * normMomen);
            x[featureIndex++] = MaxXR / normMomen;
            x[featureIndex++] = M2YR / (M0R * moment);
            x[featureIndex++] = M0LU / square;
            x[featureIndex++] = -MYLU / (M0LU * normMomen);
            x[featureIndex++] = -MinLU / normMomen;
            x[featureIndex++] = M2YLU / (M0LU * moment);
            x[featureIndex++] = M0RU / square;
            x[featureIndex++] = MYRU / (M0RU * normMomen);
            x[featureIndex++] = MaxRU / normMomen;
            x[featureIndex++] = M2YRU / (M0RU * moment);
            x[featureIndex++] = M0LL / square;
            x[featureIndex++] = -MYLL / (M0LL * normMomen);
            x[featureIndex++] = -MinLL / normMomen;
            x[featureIndex++] = M2YLL / (M0LL * moment);
            x[featureIndex++] = M0RL / square;
            x[featureIndex++] = MYRL / (M0RL * normMomen);
            x[featureIndex++] = MaxRL / normMomen;
            x[featureIndex++] = M2YRL / (M0RL * moment);

            // For each whole-degree direction the object's projection width is found, keeping the
            // smallest and the largest over the 180 angles; directions past 180 degrees would only
            // repeat these widths.
            for (int z = 0; z < 180; z++)
            {
                VerticalLine vln = flatObject.VerticalLines[0];
                double cosalf = VT1[z];
                double sinalf = VT2[z];
                // A point projects to cos * row + sin * column. Only run ends are projected,
                // because the projection is linear along a run and so has its extremes at the
                // ends. Starting from the first run's top end avoids sentinel values.
                double Max_Line = cosalf * vln.Y1 + sinalf * vln.X;
                double Min_Line = Max_Line;

                foreach (VerticalLine vLine in flatObject.VerticalLines)
                {
                    double temp = sinalf * vLine.X;
                    double distan = cosalf * vLine.Y1 + temp;

                    if (distan > Max_Line)
                        Max_Line = distan;
                    else if (distan < Min_Line)
                        Min_Line = distan;

                    distan = cosalf * vLine.Y2 + temp;

                    if (distan > Max_Line)
                        Max_Line = distan;
                    else if (distan < Min_Line)
                        Min_Line = distan;
                }

                // Width between pixel positions along this direction; e.g. a single run on rows
                // 0..4 has width 4 at 0 degrees and about 0 at 90 degrees, giving a min/max ratio
                // near 0.
                double currAngle = Max_Line - Min_Line;
                if (currAngle < minDist)
                    minDist = currAngle;
                if (currAngle > maxDist)
                    maxDist = currAngle;
            }

            // Mean absolute deviation of the pixel distances from their mean, showing how evenly
            // the pixels surround the centroid.
            double sk = 0;
            for (int i = 0; i < square; i++)
                sk += Math.Abs(dist[i] - normMomen);

            sk /= square;

            // maxDist is 0 only when every projection collapses to one point, as for a single
            // pixel.
            x[featureIndex++] = maxDist == 0 ? 1 : minDist / maxDist;
            // Pixel count over the squared mean distance; e.g. a 3x3 block has mean distance (4 *
            // 1 + 4 * 1.414) / 9 ≈ 1.073, giving 9 / 1.151 ≈ 7.82.
            x[featureIndex++] = square / (normMomen * normMomen);
            x[featureIndex++] = minDist / normMomen;
            x[featureIndex++] = maxDist / normMomen;
            x[featureIndex++] = MaxLine / normMomen;
            // Root mean squared distance over mean distance, which is at least 1 for any set of
            // pixels.
            x[featureIndex++] = Math.Sqrt(moment) / normMomen;
            x[featureIndex++] = sk / normMomen;
        }

        /// <summary>
        /// Uses the same centroid and pixel walk as CalculateSigns but writes only 26 values at
        /// offset: it keeps fewer per-half statistics and drops the direction scan, so AlgConstants
        /// is not read.
        /// </summary>
        public static void CalculateSignsLite(FlatObject flatObject, double[] x, int offset = 0)
        {
            int featureIndex = offset;

            double averageY = 0;
            double averageX = 0;
            
            foreach (VerticalLine verticalLine in flatObject.VerticalLines)
            {
                int y1 = verticalLine.Y1;
                int y2 = verticalLine.Y2;
                int length = y2 - y1 + 1;

                averageY += (y2 + y1) * length / 2d;
                averageX += verticalLine.X * length;
            }

            int square = flatObject.Square;

            averageY /= square;
            averageX /= square;

            double moment = 0;
            double normMomen = 0;

            double M0YL = 0, M0YR = 0;
            double YR = 0;
            double MinYL = 0, MaxYR = 0;

            double M0L = 0, M0R = 0;
            double MYL = 0, MYR = 0;
            double MinXL = 0, MaxXR = 0;

            double M0LU = 0, M0RU = 0;
            double MYRU = 0;
            double MinLU = 0, MaxRU = 0;

            double M0LL = 0, M0RL = 0;
            double MYLL = 0, MYRL = 0;
            double MinLL = 0, MaxRL = 0;

            double MaxLine = 0;
            double[] dist = new double[square];
            int index = 0;
            
            foreach (VerticalLine verticalLine in flatObject.VerticalLines)
            {
                int y1 = verticalLine.Y1;
                int y2 = verticalLine.Y2;
                int length = y2 - y1 + 1;

                double x_averageX = verticalLine.X - averageX;
                double x_averageX2 = x_averageX * x_averageX;

                moment += x_averageX2 * length;
                if (x_averageX <= 0)
                {
                    M0L += length;
                    MYL += x_averageX * length;
                    
                    if (x_averageX < MinXL)
                        MinXL = x_averageX;
                }

                if (x_averageX >= 0)
                {
                    M0R += length;
                    MYR += x_averageX * length;
                    if (x_averageX > MaxXR)
                        MaxXR = x_averageX;
                }

                double MaxLineL = Math.Sqrt((y1 - averageY) * (y1 - averageY) + x_averageX2);
                if (MaxLine < MaxLineL)
                    MaxLine = MaxLineL;

                double MaxLineR = Math.Sqrt((y2 - averageY) * (y2 - averageY) + x_averageX2);
                if (MaxLine < MaxLineR)
                    MaxLine = MaxLineR;


                for (int y = y1; y <= y2; y++)
                {
                    double y_averageY = y - averageY;
                    double y_averageY2 = y_averageY * y_averageY;
                    moment += y_averageY2;
                    
                    double MaxLine1 = Math.Sqrt(y_averageY2 + x_averageX2);
                    normMomen += MaxLine1;
                    //масства расстояний от точек объекта до его центра масс.
                    dist[index] = MaxLine1;
                    index++;

                    if (y_averageY <= 0)
                    {
                        //Кол-во точек на вертикальной линии > центра масс
                        M0YL++;

                        if (y_averageY < MinYL)
                            MinYL = y_averageY;
                    }

                    if (y_averageY >= 0)
                    {
                        M0YR++;
                        YR += y_averageY;

                        if (y_averageY > MaxYR)
                            MaxYR = y_averageY;
                    }

                    double MNy_ver = MN * (y_averageY - x_averageX);
                    double MNx_ver = MN * (y_averageY + x_averageX);

                    if (MNy_ver <= 0)
                    {
                        M0LU++;

                        if (MNy_ver < MinLU)
                            MinLU = MNy_ver;
                    }

                    if (MNy_ver >= 0)
                    {
                        M0RU++;
                        MYRU += MNy_ver;

                        if (MNy_ver > MaxRU)
                            MaxRU = MNy_ver;
                    }

                    if (MNx_ver <= 0)
                    {
                        M0LL++;
                        MYLL += MNx_ver;

                        if (MNx_ver < MinLL)
                            MinLL = MNx_ver;
                    }

                    if (MNx_ver >= 0)
                    {
                        M0RL++;
                        MYRL += MNx_ver;

                        if (MNx_ver > MaxRL)
                            MaxRL = MNx_ver;
                    }
                }
            }
            
            moment /= square;
            normMomen /= square;

            if (moment == 0)
                moment = 1;

            if (normMomen == 0)
                normMomen = 1;

            // The order here differs from CalculateSigns, so positions in the two vector kinds do
            // not correspond.
            x[featureIndex++] = M0YL / square;
            x[featureIndex++] = -MinYL / normMomen;
            x[featureIndex++] = M0YR / square;
            x[featureIndex++] = YR / (M0YR * normMomen);
            x[featureIndex++] = MaxYR / normMomen;
            x[featureIndex++] = M0L / square;
            x[featureIndex++] = -MYL / (M0L * normMomen);
            x[featureIndex++] = -MinXL / normMomen;
            x[featureIndex++] = M0R / square;
            x[featureIndex++] = MYR / (M0R * normMomen);
            x[featureIndex++] = MaxXR / normMomen;
            x[featureIndex++] = M0LU / square;
            x[featureIndex++] = -MinLU / normMomen;
            x[featureIndex++] = M0RU / square;
            x[featureIndex++] = MYRU / (M0RU * normMomen);
            x[featureIndex++] = MaxRU / normMomen;
            x[featureIndex++] = M0LL / square;
            x[featureIndex++] = -MYLL / (M0LL * normMomen);
            x[featureIndex++] = -MinLL / normMomen;
            x[featureIndex++] = M0RL / square;
            x[featureIndex++] = MYRL / (M0RL * normMomen);
            x[featureIndex++] = MaxRL / normMomen;

            double sk = 0;
            for (int i = 0; i < square; i++)
                sk += Math.Abs(dist[i] - normMomen);

            sk /= square;

            x[featureIndex++] = square / (normMomen * normMomen);
            x[featureIndex++] = MaxLine / normMomen;
            x[featureIndex++] = Math.Sqrt(moment) / normMomen;
            x[featureIndex++] = sk / normMomen;
        }
        
        /// <summary>
        /// Allocates ParamsCount slots per object and fills them in enumeration order, so object k
        /// starts at k * 39; an empty collection yields an empty array.
        /// </summary>
        public static double[] CalculateSigns(IReadOnlyCollection< FlatObject> flatObjects)
        {
            double[] VT1 = AlgConstants.VT1;
            double[] VT2 = AlgConstants.VT2;

            double[] x = new double[flatObjects.Count * ParamsCount];

            int numspr = 0;
            foreach (FlatObject item in flatObjects)
            {
                CalculateSigns(item, x, numspr);
                numspr += ParamsCount;
            }
            
            return x;
        }

        /// <summary>
        /// Same layout, with 26 slots per object.
        /// </summary>
        public static double[] CalculateSignsLite(IReadOnlyCollection<FlatObject> flatObjects)
        {
            double[] da = new double[flatObjects.Count * ParamsCountLite];

            int numspr = 0;
            foreach (FlatObject item in flatObjects)
            {
                CalculateSignsLite(item, da, numspr);
                numspr += ParamsCountLite;
            }

            return da;
        }
    }
}
