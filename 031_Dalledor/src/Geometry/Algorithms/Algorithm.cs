/*
 * Builds triangulated unit spheres as Surface objects in two ways. TriangleSphere places points on
 * rings running from the +z pole to the −z pole through the nested PointsSphere. PointsSphere
 * numbers points ring by ring and triangles band by band, so a flat index becomes a point or a
 * vertex triple by walking the ring or band counts. TriangleSphereHolod starts from the six axis
 * points of an octahedron and splits each of its eight faces recursively with Raztr, pushing new
 * midpoints onto the sphere. It then merges repeated vertices into labels that become the triangle
 * indexes.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.Algorithms
{
    using Math = System.Math;
    public static class Algorithm
    {
        private class PointsSphere
        {
            /// <summary>
            /// Points on the first ring below a pole; each ring closer to the equator holds this
            /// many more.
            /// </summary>
            private readonly int _numLineInPoint;
            /// <summary>
            /// Polar step between neighbouring lines; Bands steps of π/Bands span the half-turn
            /// from pole to pole.
            /// </summary>
            private readonly double _dAngle;
            private readonly double _radius;
            private readonly ICoordinateSystem3D _coordSystem;

            /// <summary>
            ///     Конструктор класса
            /// </summary>
            /// <param name="numBand">Количество разгрузочных полос</param>
            /// <param name="coordSystem">Координатная система, к которой будут идти точки</param>
            public PointsSphere(int numBand, ICoordinateSystem3D coordSystem) : this(numBand, 200, coordSystem) { }
            public PointsSphere(int numBand, double radius, ICoordinateSystem3D coordsSystem, int numLineInPoint = 6)
            {
                // Doubling keeps Bands even, so line Bands/2 is a single widest ring and
                // neighbouring rings always differ by exactly _numLineInPoint points.
                Bands = 2 * numBand;
                _dAngle = Math.PI / Bands;
                _radius = radius;
                _coordSystem = coordsSystem;
                _numLineInPoint = numLineInPoint;
            }

            /// <summary>
            ///     Количество линий на проекции сферы
            /// </summary>
            public int Bands { get; }

            /// <summary>
            ///     Количество линий на проекции сферы, включая крайние "верхнюю" и "нижнюю"
            /// </summary>
            public int Lines => Bands + 1;

            /// <summary>
            ///     Общее количество точек сферы
            /// </summary>
            public int CountPoints
            {
                get
                {
                    var res = 0;
                    for (var i = 0; i < Lines; i++)
                        res += GetNumPointOnLine(i);
                    return res;
                }
            }

            /// <summary>
            ///     Общее количество треугольников
            /// </summary>
            public int CountTriangles
            {
                get
                {
                    var res = 0;
                    for (var i = 0; i < Bands; i++)
                        res += GetNumTriangleOnBand(i);
                    return res;
                }
            }

            /// <summary>
            ///     Возвращает количество точек на линии
            /// </summary>
            /// <param name="line">Номер линии</param>
            /// <returns>Количество точек на линии</returns>
            private int GetNumPointOnLine(int line)
            {
                if (line > Lines)
                    throw new ArgumentException("Не верно задана линия триангуляции!");
                // Each pole is a single point.
                if (line == 0 || line == Lines - 1)
                    return 1;
                int half;
                if (line >= Lines / 2)
                    half = Lines - line - 1;
                else
                    half = line;
                return _numLineInPoint * half;
            }

            /// <summary>
            ///     Возвращает количество треугольников на полосе
            /// </summary>
            /// <param name="band">Номер полосы</param>
            /// <returns>Количество треугольников на полосе</returns>
            private int GetNumTriangleOnBand(int band)
            {
                if (band < 0 || band >= Bands)
                    throw new ArgumentException("Не верно задана полоса триангуляции!");
                int half;

                // Band b joins rings with half and half+1 steps, giving _numLineInPoint·(1+2·half)
                // triangles; with 6 per ring and Bands=4, band 1 gives 6·3 = 18.
                if (band >= Bands / 2)
                    half = Bands - band - 1;
                else
                    half = band;
                return _numLineInPoint * (1 + 2 * half);
            }

            /// <summary>
            ///     Возвращает точно по заданной линиии и индексу на этой линии
            /// </summary>
            /// <param name="line">Номер линии</param>
            /// <param name="index">Индекс на линии</param>
            /// <returns>Точка</returns>
            private Point GetPoint(int line, int index)
            {
                if (line < 0 || line > Lines)
                    throw new ArgumentException("Не верное указание линии!");
                if (index < 0 || index > GetNumPointOnLine(line))
                    throw new ArgumentException("Не верное указание индекса!");
                if (line == 0)
                    return new Point(0, 0, _radius, _coordSystem);
                if (line == Lines - 1)
                    return new Point(0, 0, -_radius, _coordSystem);
                double angle2, angle1 = line * _dAngle;
                if (line == 1 && line == Lines - 1)
                    angle2 = (index * (2 * Math.PI)) / _numLineInPoint;
                else
                    angle2 = (index * (2 * Math.PI)) / GetNumPointOnLine(line);
                return new Point(_radius * Math.Sin(angle1) * Math.Cos(angle2), _radius * Math.Sin(angle1) * Math.Sin(angle2), _radius * Math.Cos(angle1), _coordSystem);
            }

            /// <summary>
            ///     Возвращает точку по заданному ее индексу
            /// </summary>
            /// <param name="num">Индекс</param>
            /// <returns>Точка</returns>
            public Point GetPoint(int num)
            {
                if (num > CountPoints || num < 0)
                    throw new ArgumentException("Неверное значение!");
                var buf = num;
                var i = 0;
                int p;
                while (buf >= (p = GetNumPointOnLine(i)))
                {
                    i++;
                    buf -= p;
                }
                return GetPoint(i, buf);
            }

            /// <summary>
            ///     Возвращает глобальный индекс точки
            /// </summary>
            /// <param name="line">Номер линии</param>
            /// <param name="index">Индекст точки</param>
            /// <returns>Глобальный индекс</returns>
            private int GetNumPoint(int line, int index)
            {
                if (line >= Lines)
                    throw new ArgumentException("Неверно задан индекс линии!");
                int max;
                if (index > (max = GetNumPointOnLine(line)))
                    throw new ArgumentException("Неверно заданн индекс точки!");
                var result = 0;
                for (var i = 0; i < line; i++)
                    result += GetNumPointOnLine(i);
                if (index != max)
                    return result + index;
                return result;
            }

            /// <summary>
            ///     Возвращает треугольник по заданным полосе и его индексу на полосе
            /// </summary>
            /// <param name="band">Номер полосы</param>
            /// <param name="index">Индекс на полосе</param>
            /// <returns>Тройку точек</returns>
            private TriangleIndexes GetTriangle(int band, int index)
            {
                if (band < 0 || band >= Bands)
                    throw new ArgumentException("Не верное указание линии!");
                if (index < 0 || index >= GetNumTriangleOnBand(band))
                    throw new ArgumentException("Не верное указание индекса!");
                var ind = new TriangleIndexes();
                var numPointsLine1 = GetNumPointOnLine(band);
                var numPointsLine2 = GetNumPointOnLine(band + 1);
                // The first band fans out from the top pole, index 0, over consecutive ring-1
                // points; index 5 of 6 gives (0, 6, 1) through the wrap.
                if (band == 0)
                {
                    ind[0] = 0;
                    ind[1] = GetNumPoint(1, index);
                    ind[2] = GetNumPoint(1, index + 1);
                    return ind;
                }

                // The last band puts the bottom pole, the final point index, in slot 1 and two
                // neighbouring ring points in slots 0 and 2.
                if (band == Bands - 1)
                {
                    ind[0] = GetNumPoint(band, index);
                    ind[2] = GetNumPoint(band, index + 1);
                    ind[1] = CountPoints - 1;
                    return ind;
                }
                // k−1 is each ring's points per sector, so the ring is cut into _numLineInPoint
                // sectors, and smallest = 2·(shorter ring's k−1)+1 is the number of triangles per
                // sector.
                var k1 = numPointsLine1 / _numLineInPoint + 1;
                var k2 = numPointsLine2 / _numLineInPoint + 1;
                int smallest;
                if (numPointsLine1 < numPointsLine2)
                    smallest = (k1 - 1) * 2 + 1;
                else
                    smallest = (k2 - 1) * 2 + 1;
                var i1 = index / smallest;
                var i2 = index - i1 * smallest;
                if (i2 == 0 || i2 % 2 == 0)
                    if (numPointsLine1 < numPointsLine2)
                    {
                        ind[0] = GetNumPoint(band, i1 * (k1 - 1) + i2 / 2);
                        ind[1] = GetNumPoint(band + 1, i1 * (k2 - 1) + i2 / 2);
                        ind[2] = GetNumPoint(band + 1, i1 * (k2 - 1) + i2 / 2 + 1);
                    }
                    else
                    {
                        ind[0] = GetNumPoint(band, i1 * (k1 - 1) + i2 / 2);
                        ind[2] = GetNumPoint(band, i1 * (k1 - 1) + i2 / 2 + 1);
                        ind[1] = GetNumPoint(band + 1, i1 * (k2 - 1) + i2 / 2);
                    }
                else if (numPointsLine1 < numPointsLine2)
                {
                    ind[0] = GetNumPoint(band, i1 * (k1 - 1) + (i2 - 1) / 2);
                    ind[2] = GetNumPoint(band, i1 * (k1 - 1) + (i2 - 1) / 2 + 1);
                    ind[1] = GetNumPoint(band + 1, i1 * (k2 - 1) + (i2 - 1) / 2 + 1);
                }
                else
                {
                    ind[0] = GetNumPoint(band, i1 * (k1 - 1) + (i2 - 1) / 2 + 1);
                    ind[1] = GetNumPoint(band + 1, i1 * (k2 - 1) + (i2 - 1) / 2);
                    ind[2] = GetNumPoint(band + 1, i1 * (k2 - 1) + (i2 - 1) / 2 + 1);
                }
                return ind;
            }

            /// <summary>
            ///     Возвращает тройку точек по глобальному индексу
            /// </summary>
            /// <param name="num">Глобальный индекс</param>
            /// <returns>Тройка точек</returns>
            public TriangleIndexes GetTriangle(int num)
            {
                if (num > CountTriangles || num < 0)
                    throw new ArgumentException("Неверное значение!");
                var buf = num;
                var i = 0;
                int p;
                // Same walk as for points, over band sizes: num=7 with bands 6, 18 gives band 1,
                // index 1.
                while (buf >= (p = GetNumTriangleOnBand(i)))
                {
                    i++;
                    buf -= p;
                }
                return GetTriangle(i, buf);
            }
        }
        /// <summary>
        ///     Метод триангуляции сферы по делениям
        /// </summary>
        /// <param name="cs">Координатная система</param>
        /// <param name="nz">Количество полос</param>
        /// <param name="numLineInPoint">Количество точек на первой линии</param>
        /// <returns>Возвращает поверхности</returns>
        public static Surface TriangleSphere(ICoordinateSystem3D cs, int nz, int numLineInPoint)
        {
            // Uses radius 1; triangles index into the points array, which is filled in the same
            // ring order that GetPoint(num) uses.
            var sphere = new PointsSphere(nz, 1, cs, numLineInPoint);
            var numPoints = sphere.CountPoints;
            var points = new Point[numPoints];
            for (var i = 0; i < numPoints; i++)
                points[i] = sphere.GetPoint(i);
            var indexes = new TriangleIndexes[sphere.CountTriangles];
            for (var i = 0; i < sphere.CountTriangles; i++)
                indexes[i] = sphere.GetTriangle(i);
            return new Surface(points, indexes);
        }
        /// <summary>
        /// Six points on the first ring below each pole.
        /// </summary>
        public static Surface TriangleSphere(ICoordinateSystem3D cs, int nz)
        {
            return TriangleSphere(cs, nz, 6);
        }
        
        /// <summary>
        /// Splits a triangle into four using its edge midpoints, each scaled to unit length:
        /// (v1,s1,s3), (s1,v2,s2), (s3,s2,v3) and (s1,s2,s3). In the three returned matrices, row t
        /// holds vertex 0, 1 or 2 of triangle t. dp=0 gives 4 rows, and each further level
        /// multiplies that by 4, so there are 4^(dp+1) rows.
        /// </summary>
        private static Matrix[] Raztr(Row v1, Row v2, Row v3, int dp)
        {
            Matrix r1, r2, r3;
            var s1 = (v1 + v2)/2.0;
            var s2 = (v2 + v3)/2.0;
            var s3 = (v1 + v3)/2.0;
            // Normalising lifts each midpoint onto the unit sphere: (1,0,0) and (0,1,0) give
            // (0.5,0.5,0), which becomes about (0.707,0.707,0).
            s1 = s1/MatrixAlgebra.Norm(s1);
            s2 = s2/MatrixAlgebra.Norm(s2);
            s3 = s3/MatrixAlgebra.Norm(s3);
            if (dp == 0)
            {
                r1 = v1 & s1 & s3 & s1;
                r2 = s1 & v2 & s2 & s2;
                r3 = s3 & s2 & v3 & s3;
            }
            else
            {
                var res1 = Raztr(v1, s1, s3, dp - 1);
                var res2 = Raztr(s1, v2, s2, dp - 1);
                var res3 = Raztr(s3, s2, v3, dp - 1);
                var res4 = Raztr(s1, s2, s3, dp - 1);
                // Row t of each part stays aligned across r1, r2 and r3, so every row index still
                // describes one triangle.
                r1 = res1[0] & res2[0] & res3[0] & res4[0];
                r2 = res1[1] & res2[1] & res3[1] & res4[1];
                r3 = res1[2] & res2[2] & res3[2] & res4[2];
            }
            return new[] {r1, r2, r3};
        }

        /// <summary>
        /// Subdivides the eight octahedron faces built from ±x, ±y, ±z, giving 8·4^(dp+1)
        /// triangles; dp=0 gives 32.
        /// </summary>
        public static Surface TriangleSphereHolod(ICoordinateSystem3D cs, int dp)
        {
            var v1 = new Row(3)
            {
                [0] = 1,
                [1] = 0,
                [2] = 0
            };
            var v2 = new Row(3)
            {
                [0] = 0,
                [1] = 1,
                [2] = 0
            };
            var v3 = new Row(3)
            {
                [0] = 0,
                [1] = 0,
                [2] = 1
            };
            var v4 = new Row(3)
            {
                [0] = -1,
                [1] = 0,
                [2] = 0
            };
            var v5 = new Row(3)
            {
                [0] = 0,
                [1] = -1,
                [2] = 0
            };
            var v6 = new Row(3)
            {
                [0] = 0,
                [1] = 0,
                [2] = -1
            };
            // The first four faces share (0,0,1) and the last four share (0,0,−1).
            var res1 = Raztr(v1, v2, v3, dp);
            var res2 = Raztr(v2, v4, v3, dp);
            var res3 = Raztr(v4, v5, v3, dp);
            var res4 = Raztr(v5, v1, v3, dp);
            var res5 = Raztr(v2, v1, v6, dp);
            var res6 = Raztr(v4, v2, v6, dp);
            var res7 = Raztr(v5, v4, v6, dp);
            var res8 = Raztr(v1, v5, v6, dp);
            var r1 = res1[0] & res2[0] & res3[0] & res4[0] & res5[0] & res6[0] & res7[0] & res8[0];
            var r2 = res1[1] & res2[1] & res3[1] & res4[1] & res5[1] & res6[1] & res7[1] & res8[1];
            var r3 = res1[2] & res2[2] & res3[2] & res4[2] & res5[2] & res6[2] & res7[2] & res8[2];

            // Length of each row: sum of the squared components along the row, then the square
            // root.
            var m1 = MatrixAlgebra.SumFromRows(r1^2)^0.5;
            var m2 = MatrixAlgebra.SumFromRows(r2^2)^0.5;
            var m3 = MatrixAlgebra.SumFromRows(r3^2)^0.5;

            // Spreading the length column over three columns lets each row be divided by its own
            // length, putting every vertex on the unit sphere.
            r1 = r1/((Matrix)m1*MatrixAlgebra.OnesMatrix(1,3));
            r2 = r2/((Matrix)m2*MatrixAlgebra.OnesMatrix(1, 3));
            r3 = r3/((Matrix)m3*MatrixAlgebra.OnesMatrix(1, 3));

            // a1 is the triangle count; res stacks all first vertices, then all second, then all
            // third, so row i + t·a1 is vertex t of triangle i.
            var a1 = r1.Rows;
            var res = r1 & r2 & r3;

            var count = a1*3;
            // One label per row of res; a value of 0 means the row has no vertex label yet.
            var q = new Matrix(count, 1);
            var k = 0;
            Matrix Res1 = null;
            for (var i = 0; i < count; i++)
            {
                // The first unlabelled row opens vertex k and is appended to Res1, so label k is
                // Res1 row k−1; every row at exactly zero squared distance from it gets label k,
                // which merges vertices repeated across triangles.
                if (q[i, 0] == 0)
                {
                    k++;
                    Res1 = Res1 & (Matrix)res.GetRow(i);
                    var map = (res - MatrixAlgebra.OnesMatrix(count, 1)*(Matrix)res.GetRow(i));
                    map = (Matrix)MatrixAlgebra.SumFromRows(map^2.0);
                    for (int j = 0, n = map.Rows; j < n; j++)
                    {
                        for (int l = 0, m = map.Columns; l < m; l++)
                        {
                            if (map[j, l] == 0)
                                q[j, l] = k;
                        }
                    }
                }
            }
            Matrix re1 = null;
            Matrix re2 = null;
            Matrix re3 = null;
            // Cuts the labels back into the three vertex slots in the same stacking order.
            for (var i = 0; i < a1; i++)
                re1 = re1 & (Matrix)q.GetRow(i);
            for (var i = a1; i < a1*2; i++)
                re2 = re2 & (Matrix)q.GetRow(i);
            for (var i = a1*2; i < a1*3; i++)
                re3 = re3 & (Matrix)q.GetRow(i);

            // Each row of re is one triangle's three 1-based vertex labels.
            var re = re1 | re2 | re3;

            var s1 = Res1.Rows;
            var s2 = re.Rows;

            var ss = new Point[s1];
            for (int i = 0; i < s1; i++)
                ss[i] = new Point(Res1[i, 0], Res1[i, 1], Res1[i, 2],cs);

            var ind = new TriangleIndexes[s2];
            // Subtracting 1 turns the labels into indexes into ss.
            for (var i = 0; i < s2; i++)
                ind[i] = new TriangleIndexes
                {
                    [0] = Convert.ToInt32(re[i, 0]) - 1,
                    [1] = Convert.ToInt32(re[i, 1]) - 1,
                    [2] = Convert.ToInt32(re[i, 2]) - 1
                };

            return new Surface(ss,ind);
        }
    }
}
