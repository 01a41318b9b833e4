/*
 * Moves 3D vertex lists between text files and matrices: one reader parses a point per line into a
 * matrix row, one writer prints a figure's points three values per line, and ToMatrix packs a
 * point array into an n-by-3 matrix.
 */
using System;
using System.Globalization;
using System.IO;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry
{
    /// <summary>
    /// Утилиты
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Получить вершины из файла
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Matrix VertexFromFile(string fileName)
        {
            // Stays null when the file has no lines, so an empty file returns null.
            Matrix matr = null;
            using (var r = new StreamReader(fileName))
            {
                while (!r.EndOfStream)
                {
                    // Commas become dots before invariant parsing, so "1,5 2 3" reads as 1.5, 2,
                    // 3; only spaces separate fields, extra fields are ignored, and a line with
                    // fewer than three fields throws.
                    string[] s = r.ReadLine().Replace(",", ".").Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    var firstPoint = new Matrix(1, 3)
                    {
                        [0, 0] = Convert.ToDouble(s[0], CultureInfo.InvariantCulture),
                        [0, 1] = Convert.ToDouble(s[1], CultureInfo.InvariantCulture),
                        [0, 2] = Convert.ToDouble(s[2], CultureInfo.InvariantCulture)
                    };

                    matr &= firstPoint;
                }
                r.Close();
            }
            return matr;
        }

        /// <summary>
        /// Запись точек в файл
        /// </summary>
        /// <param name="figure">Фигура</param>
        /// <param name="fileName">Имя файла</param>
        public static void VertexToFile(IFigure figure, string fileName)
        {
            using (var sw = new StreamWriter(fileName))
            {
                foreach (Point point in figure.Points)
                {
                    // Values use current-culture formatting, and a comma decimal separator is read
                    // back correctly by VertexFromFile.
                    string s = $"{point.X}  {point.Y}  {point.Z}";
                    sw.WriteLine(s);
                }
            }
        }

        public static Matrix ToMatrix(IPoint3D[] point3Ds)
        {
            // Throws for a null array or a null first element, while an empty array fails on the
            // index instead.
            if (point3Ds?[0] == null)
                throw new NullReferenceException();
            var count = point3Ds.Length;
            var retmatr = new Matrix(count, 3);
            for (int i = 0; i < count; i++)
            {
                retmatr[i, 0] = point3Ds[i].X;
                retmatr[i, 1] = point3Ds[i].Y;
                retmatr[i, 2] = point3Ds[i].Z;
            }
            return retmatr;
        }
    }
}
