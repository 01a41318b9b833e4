using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Recar2.Algorithms;

namespace Recar2.SpeedMeasure
{
    /// <summary>
    /// Measures a vehicle's speed from the plate's positions on the frames of one decision.
    /// The parameters give a quadrilateral on the road (its corners as fractions of the frame
    /// size: left-upper, right-upper, right-down, left-down) and the real width and length of
    /// that area in metres. A projective map from the quadrilateral to the real rectangle turns
    /// the bottom centre of each plate location into road coordinates; the speed is the distance
    /// between the first and the last position over the time between them, in km/h.
    /// With SpeedMeasureModeEnum.InQuadrilateral only positions inside the quadrilateral count;
    /// with EntireScreen every position does. NaN means no measurement.
    /// </summary>
    public sealed class SpeedMeasure : IDisposable
    {
        public SpeedMeasure(IParametersProvider<SpeedMeasureParameters> parametersProvider)
        {
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            ParametersProvider = parametersProvider;
        }

        public IParametersProvider<SpeedMeasureParameters> ParametersProvider { get; }

        public bool IsEnabled => ParametersProvider.Parameters.IsEnabled;

        public float Process(FrameContainer container)
        {
            Verify.Argument.IsNotNull(container, nameof(container));

            if (!container.IsValid)
            {
                return float.NaN;
            }

            var parameters = ParametersProvider.Parameters;
            var width = container.FrameSize.Width;
            var height = container.FrameSize.Height;
            var quad = new double[]
            {
                parameters.LeftUpperPointX * width, parameters.LeftUpperPointY * height,
                parameters.RightUpperPointX * width, parameters.RightUpperPointY * height,
                parameters.RightDownPointX * width, parameters.RightDownPointY * height,
                parameters.LeftDownPointX * width, parameters.LeftDownPointY * height,
            };
            var real = new double[]
            {
                0, 0,
                parameters.WidthRealArea, 0,
                parameters.WidthRealArea, parameters.LengthRealArea,
                0, parameters.LengthRealArea,
            };

            var map = SolveProjectiveMap(quad, real);
            if (map == null)
            {
                return float.NaN;
            }

            var positions = new List<Tuple<double, double, DateTime>>();
            foreach (var item in container.Data)
            {
                var x = item.Location.X + item.Location.Width / 2.0;
                var y = (double)item.Location.Bottom;
                if (parameters.SpeedMeasureMode == SpeedMeasureModeEnum.InQuadrilateral && !IsInside(quad, x, y))
                {
                    continue;
                }

                var w = map[6] * x + map[7] * y + 1;
                positions.Add(Tuple.Create(
                    (map[0] * x + map[1] * y + map[2]) / w,
                    (map[3] * x + map[4] * y + map[5]) / w,
                    item.TimeStamp));
            }

            if (positions.Count < 2)
            {
                return float.NaN;
            }

            var first = positions[0];
            var last = positions[positions.Count - 1];
            var seconds = (last.Item3 - first.Item3).TotalSeconds;
            if (seconds <= 0)
            {
                return float.NaN;
            }

            var dx = last.Item1 - first.Item1;
            var dy = last.Item2 - first.Item2;
            return (float)(System.Math.Sqrt(dx * dx + dy * dy) / seconds * 3.6);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Whether the point lies inside the convex quadrilateral (corners in order): it lies on
        /// the same side of all four edges.
        /// </summary>
        private static bool IsInside(double[] quad, double x, double y)
        {
            var sign = 0;
            for (var i = 0; i < 4; i++)
            {
                var j = (i + 1) % 4;
                var cross = (quad[2 * j] - quad[2 * i]) * (y - quad[2 * i + 1]) - (quad[2 * j + 1] - quad[2 * i + 1]) * (x - quad[2 * i]);
                var s = System.Math.Sign(cross);
                if (s == 0)
                {
                    continue;
                }
                if (sign == 0)
                {
                    sign = s;
                }
                else if (s != sign)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The eight coefficients h of the projective map that takes the four source points to the
        /// four target points: u = (h0 x + h1 y + h2) / (h6 x + h7 y + 1), v = (h3 x + h4 y + h5) /
        /// (h6 x + h7 y + 1). Null when the points are degenerate (three of them on a line).
        /// </summary>
        private static double[] SolveProjectiveMap(double[] source, double[] target)
        {
            var a = new double[8, 9];
            for (var i = 0; i < 4; i++)
            {
                double x = source[2 * i], y = source[2 * i + 1], u = target[2 * i], v = target[2 * i + 1];
                var r = 2 * i;
                a[r, 0] = x; a[r, 1] = y; a[r, 2] = 1; a[r, 6] = -u * x; a[r, 7] = -u * y; a[r, 8] = u;
                a[r + 1, 3] = x; a[r + 1, 4] = y; a[r + 1, 5] = 1; a[r + 1, 6] = -v * x; a[r + 1, 7] = -v * y; a[r + 1, 8] = v;
            }

            // Gaussian elimination with partial pivoting.
            for (var col = 0; col < 8; col++)
            {
                var pivot = col;
                for (var row = col + 1; row < 8; row++)
                {
                    if (System.Math.Abs(a[row, col]) > System.Math.Abs(a[pivot, col]))
                    {
                        pivot = row;
                    }
                }
                if (System.Math.Abs(a[pivot, col]) < 1e-12)
                {
                    return null;
                }
                for (var k = 0; k < 9; k++)
                {
                    var t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
                }
                for (var row = 0; row < 8; row++)
                {
                    if (row == col)
                    {
                        continue;
                    }
                    var f = a[row, col] / a[col, col];
                    for (var k = col; k < 9; k++)
                    {
                        a[row, k] -= f * a[col, k];
                    }
                }
            }

            var h = new double[8];
            for (var i = 0; i < 8; i++)
            {
                h[i] = a[i, 8] / a[i, i];
            }
            return h;
        }
    }
}
