/*
 * Fits an affine map from stencil coordinates to image coordinates by least squares and projects
 * every stencil symbol into the image with it. Each rectangle contributes two points, its (Left,
 * Top) and (Right, Bottom) corners. CalcCoefs inverts the normal matrix built from the matched
 * stencil rectangles. GetXeimCoords, or Xeim.Prepare followed by Fill, multiplies that inverse by
 * sums over the matched image rectangles, separately for image x and image y, and evaluates the
 * resulting map. Stencil and image arrays must be index-aligned.
 */
namespace Recar2.IXRINO
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Rectangle = System.Drawing.Rectangle;

    internal static class RecogMath
    {
        /// <summary>
        /// Builds the normal matrix of the fit u = a·x + b·y + c over stencil points, [[s4, s3,
        /// s1], [s3, s5, s2], [s1, s2, n]] with n = 2·Length, and returns its inverse. The inverse
        /// is symmetric, so only six entries are kept, in the order 00, 01, 02, 11, 12, 22.
        /// </summary>
        public static double[] CalcCoefs(SymbolRectangle[] xec)
        {
            var xeq = new double[6];
            double s1 = 0.0;
            double s2 = 0.0;
            double s3 = 0.0;
            double s4 = 0.0;
            double s5 = 0.0;
            foreach (SymbolRectangle rect in xec)
            {
                double a = rect.Left;
                double f = rect.Top;
                double b = rect.Right;
                double e = rect.Bottom;
                // s1 and s2 sum the x and y coordinates, s3 sums x·y, and s4 and s5 sum the
                // squares.
                s1 += a + b;
                s2 += f + e;
                s3 += a * f + b * e;
                s4 += a * a + b * b;
                s5 += f * f + e * e;
            }
            int xRawCount2 = 2 * xec.Length;
            // idel is the determinant. It is 0 in exact arithmetic when all points lie on one
            // line, as with a single rectangle, and 0 for an empty array. The coefficients then
            // become infinite or NaN instead of throwing.
            double idel = (xRawCount2 * s4 * s5) + (2.0 * s1 * s2 * s3) - (s4 * s2 * s2) - (xRawCount2 * s3 * s3) - (s1 * s1 * s5);
            xeq[0] = ((xRawCount2 * s5) - (s2 * s2)) / idel;
            xeq[1] = ((s1 * s2) - (xRawCount2 * s3)) / idel;
            xeq[2] = ((s3 * s2) - (s1 * s5)) / idel;
            xeq[3] = ((xRawCount2 * s4) - (s1 * s1)) / idel;
            xeq[4] = ((s1 * s3) - (s4 * s2)) / idel;
            xeq[5] = ((s4 * s5) - (s3 * s3)) / idel;
            return xeq;
        }

        /// <summary>
        /// Solves the fit for image x (u) and image y (v) and projects every stencil symbol.
        /// stencilRects[i] must be the stencil rectangle matched to realRects[i], and coef must
        /// come from CalcCoefs on those same stencil rectangles.
        /// </summary>
        public static SymbolRectangle[] GetXeimCoords(SymbolRectangle[] stencilRects, Rectangle[] realRects,
            IReadOnlyList<StencilSymbol> stencilSymbols, double[] coef)
        {
            double qs1 = 0.0, qs2 = 0.0, qs3 = 0.0, qs4 = 0.0, qs5 = 0.0, qs6 = 0.0;
            int i = 0;
            foreach (var realRect in realRects)
            {
                int yl = realRect.Left;
                int yr = realRect.Right;
                int yt = realRect.Top;
                int yb = realRect.Bottom;
                var xec = stencilRects[i];
                // qs1..qs3 are the right-hand side for u: sums of x·u, y·u and u over matched
                // corners. qs4..qs6 do the same for v, using image tops and bottoms.
                qs1 += xec.Left * yl + xec.Right * yr;
                qs2 += xec.Top * yl + xec.Bottom * yr;
                qs3 += yl + yr;
                qs4 += xec.Left * yt + xec.Right * yb;
                qs5 += xec.Top * yt + xec.Bottom * yb;
                qs6 += yt + yb;
                i++;
            }
            // Inverse times right-hand side gives the fitted coefficients: u = deltU0·x + deltU1·y
            // + deltU2, and likewise for v. If every image rectangle is its stencil rectangle
            // moved by (10, 5), the fit gives u = x + 10 and v = y + 5.
            double deltU0 = coef[0] * qs1 + coef[1] * qs2 + coef[2] * qs3;
            double deltU1 = coef[1] * qs1 + coef[3] * qs2 + coef[4] * qs3;
            double deltU2 = coef[2] * qs1 + coef[4] * qs2 + coef[5] * qs3;
            double deltV0 = coef[0] * qs4 + coef[1] * qs5 + coef[2] * qs6;
            double deltV1 = coef[1] * qs4 + coef[3] * qs5 + coef[4] * qs6;
            double deltV2 = coef[2] * qs4 + coef[4] * qs5 + coef[5] * qs6;
            // One rectangle per stencil symbol, including symbols that had no matched image
            // rectangle.
            var xim = new SymbolRectangle[stencilSymbols.Count];
            for (i = 0; i < stencilSymbols.Count; i++)
            {
                var xec = stencilSymbols[i];
                double u1 = deltU0 * xec.Left + deltU1 * xec.Top + deltU2;
                double u2 = deltU0 * xec.Right + deltU1 * xec.Bottom + deltU2;
                double v1 = deltV0 * xec.Left + deltV1 * xec.Top + deltV2;
                double v2 = deltV0 * xec.Right + deltV1 * xec.Bottom + deltV2;
                xim[i] = new SymbolRectangle(u1, v1, u2, v2);
            }
            return xim;
        }

        /// <summary>
        /// Same fit as GetXeimCoords, but it keeps the six coefficients. The first and last symbol
        /// positions are computed once in Prepare, and the rest are computed in Fill.
        /// </summary>
        public sealed class Xeim
        {
            private readonly IReadOnlyList<StencilSymbol> _stencilSymbols;
            private double _u0, _u1, _u2;
            private double _v0, _v1, _v2;

            public Xeim(IReadOnlyList<StencilSymbol> stencilSymbols)
            {
                _stencilSymbols = stencilSymbols;
            }

            public SymbolRectangle First { get; private set; }
            public SymbolRectangle Last { get; private set; }

            /// <summary>
            /// Must run before Fill. xec and xim are index-aligned, like stencilRects and realRects
            /// in GetXeimCoords.
            /// </summary>
            public void Prepare(SymbolRectangle[] xec, Rectangle[] xim, double[] coefs)
            {
                double qs1 = 0.0, qs2 = 0.0, qs3 = 0.0, qs4 = 0.0, qs5 = 0.0, qs6 = 0.0;
                int i = 0;
                foreach (var yim in xim)
                {
                    int yl = yim.Left;
                    int yr = yim.Right;
                    int yt = yim.Top;
                    int yb = yim.Bottom;
                    var yec = xec[i];
                    qs1 += yec.Left * yl + yec.Right * yr;
                    qs2 += yec.Top * yl + yec.Bottom * yr;
                    qs3 += yl + yr;
                    qs4 += yec.Left * yt + yec.Right * yb;
                    qs5 += yec.Top * yt + yec.Bottom * yb;
                    qs6 += yt + yb;
                    i++;
                }
                double deltU0 = coefs[0] * qs1 + coefs[1] * qs2 + coefs[2] * qs3;
                double deltU1 = coefs[1] * qs1 + coefs[3] * qs2 + coefs[4] * qs3;
                double deltU2 = coefs[2] * qs1 + coefs[4] * qs2 + coefs[5] * qs3;
                double deltV0 = coefs[0] * qs4 + coefs[1] * qs5 + coefs[2] * qs6;
                double deltV1 = coefs[1] * qs4 + coefs[3] * qs5 + coefs[4] * qs6;
                double deltV2 = coefs[2] * qs4 + coefs[4] * qs5 + coefs[5] * qs6;
                _u0 = deltU0;
                _u1 = deltU1;
                _u2 = deltU2;
                _v0 = deltV0;
                _v1 = deltV1;
                _v2 = deltV2;
                First = CalculateSymbolRectangle(0);
                Last = CalculateSymbolRectangle(_stencilSymbols.Count - 1);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private SymbolRectangle CalculateSymbolRectangle(int position)
            {
                var xec = _stencilSymbols[position];
                double u1 = _u0 * xec.Left + _u1 * xec.Top + _u2;
                double u2 = _u0 * xec.Right + _u1 * xec.Bottom + _u2;
                double v1 = _v0 * xec.Left + _v1 * xec.Top + _v2;
                double v2 = _v0 * xec.Right + _v1 * xec.Bottom + _v2;
                return new SymbolRectangle(u1, v1, u2, v2);
            }

            /// <summary>
            /// Fills output from stencil position 0 upward. The first and last slots take the
            /// cached First and Last, and Last is always stencil symbol Count - 1 whatever output's
            /// length. With a length of 1, Last overwrites First.
            /// </summary>
            public void Fill(SymbolRectangle[] output)
            {
                output[0] = First;
                for (int i = 1; i < output.Length - 1; i++)
                {
                    output[i] = CalculateSymbolRectangle(i);
                }
                output[output.Length - 1] = Last;
            }
        }
    }
}
