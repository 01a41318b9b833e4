/*
 * Stores a dense real matrix as one row-major double array of length Rows times Columns, and
 * provides element access, row and column extraction, arithmetic, concatenation, conversion to and
 * from double[,] and saving into a property bag. Every operator allocates a new matrix and fills
 * its array in one pass over flat indices, so the operands are left unchanged. Shape checks run
 * before allocation and raise ArgumentException or MatrixException, depending on the operator.
 * Equality compares the shape first and then each element within a tolerance. SaveState and
 * LoadState move Rows, Columns and Data through a PropertyBag under fixed keys.
 */
#region

using System;
using Dalledor.Systems.Config;

#endregion

namespace Dalledor.Algebra.Matrix {
    using Math = System.Math;
    /// <summary>
    ///     Предоставляет функционал для матриц
    ///     любой размерности
    /// </summary>
    [Serializable]
    public sealed class Matrix : IEquatable<Matrix>, IConfigurationValue {
        /// <summary>
        ///     Массив содержащий компоненты матрицы
        /// </summary>
        internal double[] Data;

        /// <summary>
        ///     Создает новый экземпляр матрицы
        ///     заданной размерности
        /// </summary>
        /// <param name="row">Количество строк</param>
        /// <param name="col">Количество столбцов</param>
        public Matrix(int row, int col) {
            // Zero or negative sizes are rejected, so a constructed matrix always has at least one
            // element.
            if (row <= 0) {
                throw new ArgumentException("row");
            }

            if (col <= 0) {
                throw new ArgumentException("col");
            }

            // The shape is fixed here, and Data is sized to match it; all index arithmetic in the
            // class relies on Data.Length being Rows*Columns.
            Rows    = row;
            Columns = col;
            Data    = new double[row*col];
        }

        /// <summary>
        ///     Создает новый экземпляр
        ///     матрицы (копия экземпляра)
        /// </summary>
        /// <param name="matrix">Оригинальная матрица</param>
        public Matrix(Matrix matrix) {
            // The copy gets its own array rather than sharing the source's, so later writes to
            // either matrix do not affect the other.
            if (matrix == null) {
                throw new ArgumentNullException("matrix");
            }

            Rows    = matrix.Rows;
            Columns = matrix.Columns;
            Data    = new double[Rows*Columns];

            // Buffer.BlockCopy counts bytes, not elements, which is why the length is multiplied
            // by sizeof(double).
            Buffer.BlockCopy(matrix.Data, 0, Data, 0, Data.Length*sizeof (double));
        }

        /// <summary>
        ///     Возвращает i-тую строку
        /// </summary>
        /// <param name="x">индекс строки</param>
        public Row GetRow(int x) {
            // Indices are zero-based and valid from 0 to Rows-1; anything outside raises
            // MatrixException rather than an array index error.
            if (x >= Rows || x < 0) {
                throw new MatrixException("Индекс строки за пределами размерности матрицы.");
            }

            // The returned Row is a new object filled element by element, so changing it does not
            // change the matrix.
            var row = new Row(Columns);

            for (int c = 0; c < Columns; c++) {
                row.Data[c] = Data[x*Columns + c];
            }

            return row;
        }

        /// <summary>
        ///     Возвращает i-тый столбец
        /// </summary>
        /// <param name="x">индекс столбца</param>
        public Column GetColumn(int x) {
            // Valid column indices run from 0 to Columns-1.
            if (x >= Columns || x < 0) {
                throw new MatrixException("Индекс столбца за пределами размерности матрицы.");
            }

            var col = new Column(Rows);

            for (int c = 0; c < Rows; c++) {
                // Column elements are Columns apart in the row-major array; with 3 columns, column
                // 1 is read from indices 1, 4, 7 and so on.
                col.Data[c] = Data[c*Columns + x];
            }

            return col;
        }

        /// <summary>
        ///     Присваивает каждому элементу значение
        /// </summary>
        /// <param name="value">Значение</param>
        public void Fill(double value) {
            // Overwrites every element in place; the shape stays the same.
            for (int c = 0; c < Data.Length; c++) {
                Data[c] = value;
            }
        }

        /// <summary>
        ///     Выполняет проверку на равенство матриц
        /// </summary>
        /// <param name="other">Проверяемая матрица</param>
        /// <returns>Результат проверки</returns>
        public bool Equals(Matrix other, double epsilon) {
            // Matrices of different shape are never equal, whatever their contents.
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(this, other)) {
                return true;
            }

            if (other.Rows != Rows) {
                return false;
            }

            if (other.Columns != Columns) {
                return false;
            }

            for (int c = 0; c < Data.Length; c++) {
                // Elements are compared pairwise by flat index, and the first difference larger
                // than epsilon ends the check with false.
                if (Math.Abs(Data[c] - other.Data[c]) > epsilon) {
                    return false;
                }
            }

            return true;
        }

        public bool Equals(Matrix other) {
            // Double.Epsilon is the smallest positive double, so this overload amounts to exact
            // element-by-element comparison.
            return Equals(other, Double.Epsilon);
        }

        /// <summary>
        ///     Выполняет проверку на равенство матриц
        /// </summary>
        /// <param name="obj">Проверяемая матрица</param>
        /// <returns>Результат проверки</returns>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // An exact type check; because the class is sealed, only other Matrix instances can be
            // equal.
            if (obj.GetType() != typeof (Matrix)) {
                return false;
            }

            return Equals((Matrix) obj);
        }

        /// <summary>
        ///     Возвращает значение хешкода для объекта
        /// </summary>
        /// <returns>Хешкод объекта</returns>
        public override int GetHashCode() {
            // Only the shape feeds the hash, so any two matrices equal within tolerance also have
            // the same hash code, since they must have the same shape.
            unchecked {
                var result = Rows;
                result = (result*397) ^ Columns;

                return result;
            }
        }

        /// <summary>
        ///     Возвращает состояние матрицы в виде строки
        /// </summary>
        /// <returns>Состояния матрицы</returns>
        public override string ToString() {
            // Builds one line per row, with each element followed by a tab.
            string output = string.Empty;

            for (int row = 0; row < Rows; row++) {
                for (int col = 0; col < Columns; col++) {
                    // F4 gives four decimal places; string.Format without a provider uses the
                    // current culture, so the decimal separator can change from one machine to
                    // another.
                    output += string.Format("{0:F4}\t", Data[col + row*Columns]);
                }

                output += "\n";
            }
            return output;
        }

        #region Properties

        /// <summary>
        ///     Количество строк матрицы
        /// </summary>
        public int Rows { get; private set; }

        /// <summary>
        ///     Количество столбцов матрицы
        /// </summary>
        public int Columns { get; private set; }

        /// <summary>
        ///     Количество компонент матрицы
        /// </summary>
        public int Size {
            // Always Rows*Columns for a constructed matrix, because Data is allocated from the two
            // sizes.
            get { return Data.Length; }
        }

        /// <summary>
        ///     Совпадают ли количество строк и столбцов?
        /// </summary>
        public bool IsSquare {
            get { return Rows == Columns; }
        }

        /// <summary>
        ///     Получить / Установить компоненту
        /// </summary>
        /// <param name="x">Строка</param>
        /// <param name="y">Столбец</param>
        /// <returns>Компонента</returns>
        public double this[int x, int y] {
            // Row-major lookup: with 3 columns, element [1,2] is Data[2 + 1*3] = Data[5]. No
            // bounds check of its own, so an out-of-range y can silently reach an element of the
            // next row.
            get { return Data[y + x*Columns]; }

            set { Data[y + x*Columns] = value; }
        }

        #endregion Properties

        #region Operators

        /// <summary>
        ///     Сложение матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="value">Скаляр</param>
        /// <returns>Результат</returns>
        public static Matrix operator +(Matrix matr, double value) {
            // Adds the scalar to every element, not only to the diagonal.
            var newMatrix = new Matrix(matr.Rows, matr.Columns);

            for (int c = 0; c < matr.Data.Length; c++) {
                newMatrix.Data[c] = matr.Data[c] + value;
            }

            return newMatrix;
        }

        /// <summary>
        ///     Сложение матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="value">Скаляр</param>
        /// <returns>Результат</returns>
        public static Matrix operator +(double value, Matrix matr) {
            // Addition commutes, so the scalar-first form reuses the matrix-first operator.
            return matr + value;
        }

        /// <summary>
        ///     Сложение матриц
        /// </summary>
        /// <param name="matr1">Матрица 1</param>
        /// <param name="matr2">Матрица 2</param>
        /// <returns>Результат</returns>
        public static Matrix operator +(Matrix matr1, Matrix matr2) {
            // Both dimensions must match exactly; element-wise addition then pairs equal flat
            // indices.
            if (matr1.Rows != matr2.Rows || matr1.Columns != matr2.Columns) {
                throw new ArgumentException("Матрицы разной размерности!");
            }

            var newMatrix = new Matrix(matr1.Rows, matr1.Columns);

            for (int c = 0; c < matr1.Data.Length; c++) {
                newMatrix.Data[c] = matr1.Data[c] + matr2.Data[c];
            }

            return newMatrix;
        }

        /// <summary>
        ///     Вычитание матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="value">Скаляр</param>
        /// <returns>Результат</returns>
        public static Matrix operator -(Matrix matr, double value) {
            var newMatrix = new Matrix(matr.Rows, matr.Columns);

            for (int c = 0; c < matr.Data.Length; c++) {
                newMatrix.Data[c] = matr.Data[c] - value;
            }

            return newMatrix;
        }

        /// <summary>
        ///     Вычитание матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="value">Скаляр</param>
        /// <returns>Результат</returns>
        public static Matrix operator -(double value, Matrix matr) {
            // Kept separate from the matrix-first form because subtraction does not commute: each
            // element becomes value minus element.
            var newMatrix = new Matrix(matr.Rows, matr.Columns);

            for (int c = 0; c < matr.Data.Length; c++) {
                newMatrix.Data[c] = value - matr.Data[c];
            }

            return newMatrix;
        }

        /// <summary>
        ///     Вычитание матриц
        /// </summary>
        /// <param name="matr1">Матрица 1</param>
        /// <param name="matr2">Матрица 2</param>
        /// <returns>Результат</returns>
        public static Matrix operator -(Matrix matr1, Matrix matr2) {
            if (matr1.Rows != matr2.Rows || matr1.Columns != matr2.Columns) {
                throw new ArgumentException("Матрицы разной размерности!");
            }

            var newMatrix = new Matrix(matr1.Rows, matr1.Columns);

            for (int c = 0; c < matr1.Data.Length; c++) {
                newMatrix.Data[c] = matr1.Data[c] - matr2.Data[c];
            }
            
            return newMatrix;
        }

        /// <summary>
        ///     Перемножение матриц
        /// </summary>
        /// <param name="matr1">Матрица 1</param>
        /// <param name="matr2">Матрица 2</param>
        /// <returns>Результат</returns>
        public static Matrix operator *(Matrix matr1, Matrix matr2) {
            // The usual product rule: the left operand's column count must equal the right
            // operand's row count.
            if (matr1.Columns != matr2.Rows) {
                throw new ArgumentException("Матрицы не перемножаемы");
            }

            // The result takes its row count from the left operand and its column count from the
            // right.
            int     rows = matr1.Rows,
                    cols = matr2.Columns;
            var result = new Matrix(rows, cols);

            int rc1 = result.Columns,
                rr1 = matr1.Columns,
                rc2 = matr2.Columns;

            for (int i = 0; i < result.Size; i++) {
                // For each flat result index i, j1 starts at the beginning of row i/rc1 in matr1
                // and j2 starts at column i%rc1 in matr2.
                int j1 = (i / rc1) * rr1,
                    j2 = i % rc1;

                // j1 steps along the matr1 row by 1 and j2 steps down the matr2 column by rc2. For
                // a 2x3 times 3x2 product at i=3 (row 1, column 1), j1 runs 3,4,5 and j2 runs
                // 1,3,5.
                for (int k = 0; k < rr1; k++, j1++, j2 += rc2) {
                    // The result array starts at zero, so the products can be accumulated straight
                    // into it.
                    result.Data[i] += matr1.Data[j1] * matr2.Data[j2];
                }
            }

            return result;
        }

        /// <summary>
        /// Умножение матрицы на вектор-столбец
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <param name="column">Вектор-столбец</param>
        /// <returns>Вектор-столбец</returns>
        public static Column operator *(Matrix matrix, Column column) {
            // Unlike the other operators, this one checks both operands for null first.
            if (matrix == null) {
                throw new ArgumentNullException("matrix");
            }

            if (column == null) {
                throw new ArgumentNullException("column");
            }

            var result = new Column(matrix.Rows);

            for (int c = 0; c < matrix.Data.Length; c++) {
                // Flat index c lies in row c/Columns and pairs with vector entry c%Columns; for a
                // 2x3 matrix, c=4 adds Data[4]*column[1] to result[1]. Vector length is not
                // checked against Columns.
                result[c/matrix.Columns] += matrix.Data[c]*column[c%matrix.Columns];
            }

            return result;
        }

        /// <summary>
        ///     Перемножение матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="param">Xначение</param>
        /// <returns>Результат</returns>
        public static Matrix operator *(Matrix matr, double param) {
            // Local array references avoid repeated field access in the loop; the result's own
            // array is written in place.
            var res = new Matrix(matr.Rows, matr.Columns);

            double[] dest = res.Data,
                     data = matr.Data;

            for (int i = 0; i < res.Size; i++) {
                dest[i] = data[i]*param;
            }

            return res;
        }

        /// <summary>
        ///     Перемножение матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="param">Xначение</param>
        /// <returns>Результат</returns>
        public static Matrix operator *(double param, Matrix matr) {
            // Reuses the matrix-first form, since scalar multiplication commutes.
            return matr*param;
        }

        /// <summary>
        ///     Поэлементное деление матриц
        /// </summary>
        /// <param name="m1">Матрица 1</param>
        /// <param name="m2">Матрица 2</param>
        public static Matrix operator /(Matrix m1, Matrix m2) {
            // Both dimensions must match, because the division pairs equal flat indices.
            if (m1.Columns != m2.Columns || m1.Rows != m2.Rows) {
                throw new MatrixException("Размерность матриц должна полностью соответствовать друг другу");
            }

            var newMatrix = new Matrix(m1.Rows, m1.Columns);

            for (int c = 0; c < m1.Size; c++) {
                // No zero check here: a zero divisor element gives infinity or NaN under double
                // arithmetic rather than an exception.
                newMatrix.Data[c] = m1.Data[c]/m2.Data[c];
            }

            return newMatrix;
        }

        /// <summary>
        ///     Поэлементное умножение матриц
        /// </summary>
        /// <param name="m1">Матрица 1</param>
        /// <param name="m2">Матрица 2</param>
        public static Matrix operator ^(Matrix m1, Matrix m2) {
            if (m1.Columns != m2.Columns || m1.Rows != m2.Rows) {
                throw new MatrixException("Размерность матриц должна полностью соответствовать друг другу.");
            }

            var newMatrix = new Matrix(m1.Rows, m1.Columns);

            for (int c = 0; c < m1.Size; c++) {
                newMatrix.Data[c] = m1.Data[c]*m2.Data[c];
            }

            return newMatrix;
        }

        /// <summary>
        ///     Деление матрицы и скаляра
        /// </summary>
        /// <param name="matr">Матрица</param>
        /// <param name="value">Xначение</param>
        /// <returns>Результат</returns>
        public static Matrix operator /(Matrix matr, double value) {
            // Only an exact 0.0 divisor is rejected; very small values still divide.
            if (value == 0.0d) {
                throw new DivideByZeroException("Деление на ноль!");
            }

            var newMatrix = new Matrix(matr.Rows, matr.Columns);

            for (int c = 0; c < matr.Size; c++) {
                newMatrix.Data[c] = matr.Data[c]/value;
            }

            return newMatrix;
        }

        /// <summary>
        /// Возведение в степень
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <param name="pow">Степень</param>
        /// <returns>Результат</returns>
        public static Matrix operator ^(Matrix matrix, double pow) {
            var newMatrix = new Matrix(matrix.Rows, matrix.Columns);

            for (int c = 0; c < newMatrix.Size; c++) {
                // Raises each element to the power separately; this is not a matrix power, and no
                // square shape is required.
                newMatrix.Data[c] = Math.Pow(matrix.Data[c], pow);
            }

            return newMatrix;
        }

        /// <summary>
        ///     унарный плюс
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <returns>Матрица</returns>
        public static Matrix operator +(Matrix matrix) {
            // Returns an independent copy made by the copy constructor, not the same instance.
            return new Matrix(matrix);
        }

        /// <summary>
        ///     Унарный минус
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <returns>Результат</returns>
        public static Matrix operator -(Matrix matrix) {
            // Each element is negated into a new matrix of the same shape.
            var result = new Matrix(matrix.Rows, matrix.Columns);

            for (int i = 0, iMax = matrix.Data.Length; i < iMax; i++) {
                result.Data[i] = -matrix.Data[i];
            }

            return result;
        }

        /// <summary>
        ///     сцепление по строкам
        /// </summary>
        public static Matrix operator &(Matrix m1, Matrix m2) {
            // Stacks m2 below m1; when one side is null, a copy of the other is returned.
            if (m1 == null && m2 == null) {
                throw new MatrixException("Нулевые ссылки на обе матрицы.");
            }

            // A zero column count cannot come from the constructors; it can only come from
            // LoadState's defaults.
            if (m1 == null || m1.Columns == 0) {
                return new Matrix(m2);
            }

            if (m2 == null || m2.Columns == 0) {
                return new Matrix(m1);
            }

            if (m1.Columns != m2.Columns) {
                throw new MatrixException("Размерности столбцов должны совпадать.");
            }

            // The result has the combined row count and the shared column count.
            var result = new Matrix(m1.Rows + m2.Rows, m1.Columns);

            for (int c = 0; c < m1.Size; c++) {
                result.Data[c] = m1.Data[c];
            }

            // Row-major storage keeps whole rows contiguous, so m2's array simply follows m1's,
            // starting at m1.Size.
            for (int c = 0; c < m2.Size; c++) {
                result.Data[m1.Size + c] = m2.Data[c];
            }

            return result;
        }

        /// <summary>
        ///     сцепление по столбцам
        /// </summary>
        public static Matrix operator |(Matrix m1, Matrix m2) {
            if (m1 == null && m2 == null) {
                throw new MatrixException("Нулевые ссылки на обе матрицы.");
            }

            // Places m2 to the right of m1; a null side again yields a copy of the other operand.
            if (m1 == null || m1.Rows == 0) {
                return new Matrix(m2);
            }

            if (m2 == null || m2.Rows == 0) {
                return new Matrix(m1);
            }

            if (m1.Rows != m2.Rows) {
                throw new MatrixException("Размерности строк должны совпадать.");
            }

            // The row count stays shared while the column counts add up.
            var result = new Matrix(m1.Rows, m1.Columns + m2.Columns);

            for (int c = 0; c < m1.Size; c++) {
                // Each m1 element keeps its row and column; for a 2x2 m1 inside a 2x3 result, c=3
                // (row 1, column 1) goes to 3*1 + 1 = 4.
                result.Data[result.Columns*(c/m1.Columns) + c%m1.Columns] = m1.Data[c];
            }

            for (int c = 0; c < m2.Size; c++) {
                // m2 columns are shifted right by m1.Columns; for a 2x1 m2 beside a 2x2 m1, c=1
                // goes to 3*1 + 0 + 2 = 5.
                result.Data[result.Columns*(c/m2.Columns) + c%m2.Columns + m1.Columns] = m2.Data[c];
            }

            return result;
        }

        public static implicit operator double[,](Matrix matrix) {
            // Copies into a new rectangular array, so changing the array leaves the matrix
            // unchanged.
            var result = new double[matrix.Rows, matrix.Columns];

            for (int i = 0; i < matrix.Rows; i++) {
                for (int j = 0; j < matrix.Columns; j++) {
                    result[i, j] = matrix.Data[i*matrix.Columns + j];
                }
            }

            return result;
        }

        public static explicit operator Matrix(double[,] array) {
            // Dimension 0 of the array becomes the rows and dimension 1 the columns.
            int rows    = array.GetLength(0),
                columns = array.GetLength(1);

            // An array with an empty dimension fails here, because the constructor rejects a zero
            // size.
            var matrix = new Matrix(rows, columns);

            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < columns; j++) {
                    matrix.Data[i*columns + j] = array[i, j];
                }
            }

            return matrix;
        }

        #endregion Operators

        /// <summary>
        ///     Сохранить данные
        /// </summary>
        /// <param name="propertyBag">Пакет свойств</param>
        public void SaveState(PropertyBag propertyBag) {
            // Rows, Columns and Data are stored under these keys, which LoadState reads back.
            propertyBag.SetValue("Rows", Rows);
            propertyBag.SetValue("Columns", Columns);
            propertyBag.SetValue("Data", Data);
        }

        /// <summary>
        ///     Загрузить данные
        /// </summary>
        /// <param name="propertyBag">Пакет свойств</param>
        public void LoadState(PropertyBag propertyBag) {
            // Missing keys default to 0, and the constructor checks are not applied, so Rows and
            // Columns can end up 0.
            Rows    = propertyBag.GetValue("Rows", 0);
            Columns = propertyBag.GetValue("Columns", 0);
            // The fallback array's length comes from the Rows and Columns read just above, so
            // those two must be loaded first.
            Data    = propertyBag.GetValue("Data", new double[Rows*Columns]);
        }
    }
}
