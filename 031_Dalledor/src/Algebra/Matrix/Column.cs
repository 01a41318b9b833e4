#region Using Directives

using System;
using System.Linq;
using Dalledor.Systems.Config;

#endregion

namespace Dalledor.Algebra.Matrix {
    /// <summary>
    /// Column of doubles whose length is fixed at construction: the transposed counterpart of
    /// <see cref="Row"/>. Every arithmetic operator returns a new column and leaves its operands
    /// unchanged. An array of doubles converts to a column and back.
    /// </summary>
    [Serializable]
    public sealed class Column : IConfigurationValue {
        /// <summary>
        /// Internal so that Matrix and Row arithmetic can use the storage directly. Its length is
        /// Rows.
        /// </summary>
        internal double[] Data;

        public Column(int row) {
            if (row <= 0)
                throw new ArgumentException("row");
            Rows = row;
            Data = new double[row];
        }

        /// <summary>
        /// Deep copy: the new column gets its own array.
        /// </summary>
        public Column(Column column) {
            Rows = column.Rows;
            Data = new double[Rows];
            column.Data.CopyTo(Data, 0);
        }

        /// <summary>
        /// Each value on a line of its own, with four decimals.
        /// </summary>
        public override string ToString() {
            return Data.Aggregate(String.Empty, (current, t) => current + String.Format("{0:F4}\n", t));
        }

        public int Rows { get; private set; }

        /// <summary>
        /// Valid indices run from 0 to Rows - 1.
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

        public static Column operator +(Column col1, Column col2) {
            if (col1 == null) throw new ArgumentNullException("col1");
            if (col2 == null) throw new ArgumentNullException("col2");
            if (col1.Rows != col2.Rows) throw new ArgumentException("Столбцы разной размерности.");
            var result = new Column(col1.Rows);
            for (int i = 0; i < col1.Data.Length; i++)
                result.Data[i] = col1.Data[i] + col2.Data[i];
            return result;
        }

        public static Column operator -(Column col1, Column col2) {
            if (col1 == null) throw new ArgumentNullException("col1");
            if (col2 == null) throw new ArgumentNullException("col2");
            if (col1.Rows != col2.Rows) throw new ArgumentException("Столбцы разной размерности.");
            var result = new Column(col1.Rows);
            for (int i = 0; i < col1.Data.Length; i++)
                result.Data[i] = col1.Data[i] - col2.Data[i];
            return result;
        }

        public static Column operator *(Column col, double param) {
            var res = new Column(col.Rows);
            for (int i = 0; i < col.Rows; i++)
                res.Data[i] = col.Data[i] * param;
            return res;
        }

        public static Column operator *(double param, Column col) {
            return col * param;
        }

        /// <summary>
        /// Column times row: the outer product, a Rows x Columns matrix.
        /// </summary>
        public static Matrix operator *(Column col, Row row) {
            if (col == null || row == null)
                throw new NullReferenceException("Объект с нулевой ссылкой.");
            var res = new Matrix(col.Rows, row.Columns);
            for (int r = 0; r < col.Rows; r++)
                for (int c = 0; c < row.Columns; c++)
                    res.Data[r * row.Columns + c] = col.Data[r] * row.Data[c];
            return res;
        }

        /// <summary>
        /// Only an exact zero is rejected.
        /// </summary>
        public static Column operator /(Column col, double param) {
            if (param == 0)
                throw new DivideByZeroException("Деление на ноль!");
            var res = new Column(col.Rows);
            for (int i = 0; i < res.Rows; i++)
                res.Data[i] = col.Data[i] / param;
            return res;
        }

        /// <summary>
        /// Math.Pow per element.
        /// </summary>
        public static Column operator ^(Column col, double pow) {
            var res = new Column(col.Rows);
            for (int i = 0; i < col.Rows; i++)
                res.Data[i] = System.Math.Pow(col.Data[i], pow);
            return res;
        }

        /// <summary>
        /// Appends the column to the right of the matrix; a null matrix gives a one-column matrix.
        /// </summary>
        public static Matrix operator |(Matrix matrix, Column col) {
            return matrix | (Matrix)col;
        }

        public static Column operator -(Column col) {
            var res = new Column(col.Rows);
            for (int i = 0; i < col.Rows; i++)
                res.Data[i] = -col.Data[i];
            return res;
        }

        /// <summary>
        /// Returns a copy, so writing to the array does not change the column.
        /// </summary>
        public static implicit operator double[](Column col) {
            var res = new double[col.Rows];
            col.Data.CopyTo(res, 0);
            return res;
        }

        /// <summary>
        /// Copies the array. An empty array throws, because a column has at least one element.
        /// </summary>
        public static implicit operator Column(double[] mass) {
            var col = new Column(mass.Length);
            mass.CopyTo(col.Data, 0);
            return col;
        }

        public static explicit operator Matrix(Column col) {
            var res = new Matrix(col.Rows, 1);
            for (int i = 0; i < col.Rows; i++)
                res.Data[i] = col.Data[i];
            return res;
        }

        /******** Serialization **********/

        public void SaveState(PropertyBag propertyBag) {
            propertyBag.SetValue("Rows", Rows);
            propertyBag.SetValue("Data", Data);
        }

        public void LoadState(PropertyBag propertyBag) {
            Rows = propertyBag.GetValue("Rows", 0);
            Data = propertyBag.GetValue("Data", new double[Rows]);
        }
    }
}
