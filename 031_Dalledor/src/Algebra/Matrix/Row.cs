/*
 * Holds a fixed-length vector of doubles and provides element-wise arithmetic, products with
 * Matrix and Column, and stacking into a Matrix. Every operator writes into a newly allocated Row
 * or Matrix, so its operands are left unchanged. Matrix contents are read and written through the
 * matrix's Data array in row-major order, using the internal Data fields shared inside the
 * assembly. SaveState and LoadState store and restore the column count and the backing array
 * through a PropertyBag.
 */
#region Using Directives

using System;
using System.Linq;
using Dalledor.Systems.Config;

#endregion

namespace Dalledor.Algebra.Matrix {
    using Math = System.Math;
    [Serializable]
    public sealed class Row : IConfigurationValue {
        /// <summary>
        /// Backing store with one slot per column; operators read and write it directly instead of
        /// going through the bounds-checked indexer.
        /// </summary>
        internal double[] Data;

        /// <summary>
        /// Zero or negative widths are rejected, so rows built by the constructors have at least
        /// one column.
        /// </summary>
        public Row(int col) {
            if (col <= 0)
                throw new ArgumentException("col");
            Columns = col;
            Data = new double[col];
        }

        public Row(Row row) {
            Columns = row.Columns;
            Data = new double[Columns];
            row.Data.CopyTo(Data, 0);
        } 

        /// <summary>
        /// Each value gets four decimals and a trailing tab, so {1.5, 2} prints as 1.5000, tab,
        /// 2.0000, tab; the decimal separator follows the current culture.
        /// </summary>
        public override string ToString() {
            return Data.Aggregate(String.Empty, (current, t) => current + String.Format("{0:F4}\t", t));
        } 

        public int Columns { get; private set; }

        /// <summary>
        /// Valid indexes run from 0 to Columns - 1; anything else throws IndexOutOfRangeException
        /// on both get and set.
        /// </summary>
        public double this[int i] {
            get {
                if (i >= Data.Length || i < 0) throw new IndexOutOfRangeException("Индекс за переделами.");
                return Data[i];
            }
            set {
                if (i >= Data.Length || i < 0) throw new IndexOutOfRangeException("Индекс за переделами.");
                Data[i] = value;
            }
        }



        /******** Mathematics ***********/

        public static Row operator +(Row row1, Row row2) {
            if (row1 == null) throw new ArgumentNullException("row1");
            if (row2 == null) throw new ArgumentNullException("row2");
            if (row1.Columns != row2.Columns) throw new ArgumentException("Строки разной размерности.");
            var result = new Row(row1.Columns);
            for (int i = 0; i < row1.Data.Length; i++) {
                result.Data[i] = row1.Data[i] + row2.Data[i];
            }
            return result;
        }

        public static Row operator +(Row row, double d) {
            if (row == null) throw new ArgumentNullException("row");
            var r = new Row(row.Columns);
            for (int i = 0; i < row.Data.Length; i++)
                r.Data[i] = row.Data[i] + d;
            return r;
        }

        public static Row operator +(double d, Row row) {
            if (row == null) throw new ArgumentNullException("row");
            return row + d;
        }

        public static Row operator -(Row row1, Row row2) {
            if (row1 == null) throw new ArgumentNullException("row1");
            if (row2 == null) throw new ArgumentNullException("row2");
            if (row1.Columns != row2.Columns) throw new ArgumentException("Строки разной размерности!");
            var result = new Row(row1.Columns);
            for (int i = 0; i < row1.Data.Length; i++) {
                result.Data[i] = row1.Data[i] - row2.Data[i];
            }
            return result;
        }

        public static Row operator -(Row row, double d) {
            var r = new Row(row.Columns);
            for (int i = 0; i < row.Data.Length; i++)
                r.Data[i] = row.Data[i] - d;
            return r;
        }

        /// <summary>
        /// Subtracts each element from the scalar, e.g. 5 - {1, 2} gives {4, 3}.
        /// </summary>
        public static Row operator -(double param, Row row) {
            var res = new Row(row.Columns);
            for (int i = 0, len = row.Columns; i < len; i++) {
                res.Data[i] = param - row.Data[i];
            }
            return res;
        }

        public static Row operator *(Row row, double param) {
            var res = new Row(row.Columns);
            for (int i = 0, len = row.Columns; i < len; i++)
                res.Data[i] = row.Data[i] * param;
            return res;
        }

        public static Row operator *(double param, Row matr) {
            return matr * param;
        }

        /// <summary>
        /// Multiplies a row vector by a matrix: the row length must equal the matrix row count, and
        /// the result has one entry per matrix column.
        /// </summary>
        public static Row operator *(Row row, Matrix matr) {
            if (row == null || matr == null)
                throw new NullReferenceException("Объект с нулевой ссылкой.");
            if (row.Columns != matr.Rows)
                throw new ArgumentException("Несоответствие количества строк и столбцов!");
            var res = new Row(matr.Columns);
            // Walks the matrix data once in row-major order, where flat index i lies in row i /
            // Columns and column i % Columns; with a 2x3 matrix, i = 4 adds row[1] * m[1,1] into
            // result[1].
            for (int i = 0, r, len = matr.Size; i < len; i++) {
                r = i / matr.Columns;
                res.Data[i % matr.Columns] += row.Data[r] * matr.Data[i];
            }
            return res;
        }

        /// <summary>
        /// Dot product of a row and a column of equal length, returning a scalar.
        /// </summary>
        public static double operator *(Row row, Column col) {
            if (row == null || col == null)
                throw new NullReferenceException("Объект с нулевой ссылкой.");
            if (row.Columns != col.Rows)
                throw new ArgumentException("");
            double res = 0.0;
            for (int i = 0; i < row.Columns; i++)
                res += row.Data[i] * col.Data[i];
            return res;
        }

        /// <summary>
        /// Element-wise product, not exponentiation, e.g. {1, 2} ^ {3, 4} gives {3, 8}.
        /// </summary>
        public static Row operator ^(Row row1, Row row2) {
            if (row1 == null || row2 == null) throw new NullReferenceException("Объект с нулевой ссылкой");
            if (row1.Columns != row2.Columns)
                throw new ArgumentException("Не совпадают размерности строк.");
            var r = new Row(row1.Columns);
            for (int i = 0; i < row1.Columns; i++) r.Data[i] = row1.Data[i] * row2.Data[i];
            return r;
        }

        /// <summary>
        /// Only an exact zero divisor is rejected.
        /// </summary>
        public static Row operator /(Row row, double param) {
            if (param == 0)
                throw new DivideByZeroException("Деление на ноль!");
            var r = new Row(row.Columns);
            for (int i = 0; i < r.Columns; i++) r.Data[i] = row.Data[i] / param;
            return r;
        }

        /// <summary>
        /// Stacks two rows into a two-row matrix with r1 on top; if exactly one operand is null,
        /// the other becomes a one-row matrix.
        /// </summary>
        public static Matrix operator &(Row r1, Row r2) {
            if (r1 == null && r2 == null) throw new NullReferenceException("Оба объекта с нулевыми ссылками.");
            if (r1 == null) return (Matrix)r2;
            if (r2 == null) return (Matrix)r1;
            if (r1.Columns != r2.Columns) throw new MatrixException("Размерность строк должна быть одинаковой.");
            var mat = new Matrix(2, r1.Columns);
            for (int i = 0; i < r1.Columns; i++) {
                mat.Data[i] = r1.Data[i];
                // The second row starts at flat offset Columns in the row-major data.
                mat.Data[i + r1.Columns] = r2.Data[i];
            }
            return mat;
        }

        /// <summary>
        /// Appends the row below the matrix's existing rows: the old data is copied to the front,
        /// and the row fills the last Columns slots starting at Rows * Columns.
        /// </summary>
        public static Matrix operator &(Matrix matrix, Row r2) {
            if (matrix == null && r2 == null) throw new NullReferenceException("Оба объекта с нулевыми ссылками.");
            if (matrix == null) return (Matrix)(r2);
            if (r2 == null) return matrix;
            if (matrix.Columns != r2.Columns) throw new MatrixException("Размерность столбцов должна быть одинаковой.");
            var res = new Matrix(matrix.Rows + 1, matrix.Columns);
            for (int i = 0; i < matrix.Size; i++)
                res.Data[i] = matrix.Data[i];
            for (int i = 0; i < matrix.Columns; i++)
                res.Data[matrix.Rows * matrix.Columns + i] = r2[i];
            return res;
        }

        /// <summary>
        /// Delegates to the matrix-first form, so the row is still placed as the last row, not the
        /// first.
        /// </summary>
        public static Matrix operator &(Row mRow, Matrix matrix) {
            return matrix & mRow;
        }

        /// <summary>
        /// Raises each element to the given power with Math.Pow, e.g. {2, 3} ^ 2 gives {4, 9}.
        /// </summary>
        public static Row operator ^(Row row, double pow) {
            var res = new Row(row.Columns);
            var len = res.Columns;
            for (int i = 0; i < len; i++) {
                res.Data[i] = Math.Pow(row.Data[i], pow);
            }
            return res;
        }

        /// <summary>
        /// Returns a copy rather than the same instance.
        /// </summary>
        public static Row operator +(Row row) {
            var res = new Row(row);
            return res;
        }

        public static Row operator -(Row row) {
            var res = new Row(row.Columns);
            var len = row.Data.Length;
            for (int i = 0; i < len; i++) {
                res.Data[i] = -row.Data[i];
            }
            return res;
        }

        /// <summary>
        /// Returns a new array copy, so later changes to it do not reach the row.
        /// </summary>
        public static implicit operator double[](Row row) {
            var res = new double[row.Columns];
            row.Data.CopyTo(res, 0);
            return res;
        }

        public static explicit operator Matrix(Row row) {
            var res = new Matrix(1, row.Columns);
            int len = row.Columns;
            for (int i = 0; i < len; i++) {
                res.Data[i] = row.Data[i];
            }
            return res;
        }

        /// <summary>
        /// An empty array throws ArgumentException through the Row constructor.
        /// </summary>
        public static explicit operator Row(double[] mass) {
            var row = new Row(mass.Length);
            mass.CopyTo(row.Data, 0);
            return row;
        }

        /******** Serialization **********/

        public void SaveState(PropertyBag propertyBag) {
            propertyBag.SetValue("Columns", Columns);
            propertyBag.SetValue("Data", Data);
        }

        /// <summary>
        /// Columns is restored first so its value can size the fallback array passed for Data.
        /// </summary>
        public void LoadState(PropertyBag propertyBag) {
            Columns = propertyBag.GetValue("Columns", 0);
            Data = propertyBag.GetValue("Data", new double[Columns]);
        }
    }
}
