using System;
using System.Linq;
using System.Collections.Generic;

namespace Dalledor.Algebra.Matrix {
    using Math = System.Math;
	/// <summary>
	/// Различные алгоритмы матричной алгебры
	/// </summary>
	public static class MatrixAlgebra {
		#region Constants
		//погрешность вычислений
		private const double Error = 0.000000001;
		#endregion

		#region Методы
		/// <summary>
		/// Создание единичной матрици
		/// </summary>
		/// <param name="n">Размер матрици</param>
		public static Matrix UnitMatrix(int n) {
			Matrix result = new Matrix(n, n);
			for (int i = 0; i < n; i++) {
				result[i, i] = 1;
			}
			return result;
		}

		/// <summary>
		/// Создание единичкой матрици
		/// </summary>
		/// <param name="row">Строки</param>
		/// <param name="col">Колонки</param>
		/// <returns></returns>
		public static Matrix OnesMatrix(int row, int col) {
			Matrix result = new Matrix(row, col);
			return result + 1;
		}

		/// <summary>
		/// Траспонирование матрици
		/// </summary>
		/// <param name="matrix">матрица</param>
		/// <returns>Транспонированная матрица</returns>
		public static Matrix Transform(Matrix matrix) {
			// Transpose: an m×n input gives an n×m result.
			Matrix result = new Matrix(matrix.Columns, matrix.Rows);

			for (int i = 0; i < matrix.Rows; i++) {
				for (int j = 0; j < matrix.Columns; j++) {
					result[j, i] = matrix[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Трансформация колонки в строку (транспонирование строки)
		/// </summary>
		/// <param name="col">Колонка</param>
		/// <returns>Строка</returns>
		public static Row Transform(Column col) {
			var length = col.Rows;
			var tmpRow = new Row(length);

			for (int i = 0; i < length; i++) {
				tmpRow[i] = col[i];
			}
			return tmpRow;
		}

		/// <summary>
		/// Трансформация строки в колонку (транспонирование колонки)
		/// </summary>
		/// <param name="row">Строка</param>
		/// <returns>Колонка</returns>
		public static Column Transform(Row row) {
			var length = row.Columns;
			var tmpCol = new Column(length);

			for (int i = 0; i < length; i++) {
				tmpCol[i] = row[i];
			}

			return tmpCol;
		}

		/// <summary>
		/// Вычисление детерминанта матрицы
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <returns>Детерминант</returns>
		public static double DeterminantOld(Matrix matr) {
			if (matr.Columns != matr.Rows) {
				throw new Exception("Матрица не квадратная!");
			}

			Matrix tmpMatr = new Matrix(matr);

			// Инициализация переменных
			var length = matr.Columns;
			double Det = 1;
			// activeRows holds the row indices still active and activeColumns the column indices.
			// Each step removes the pivot's pair, which gives full pivoting over the remaining block.
			var activeRows = new List<int>();
			var activeColumns = new List<int>();
			for (int i = 0; i < length; i++) {
				activeRows.Add(i);
				activeColumns.Add(i);
			}

			int pivotColumn = 0, pivotRow = 0;

			for (int k = 0; k < length - 1; k++) {
				//Поиск максимального элемента
				double maxElem = 0;
				for (int i = 0; i < activeRows.Count; i++) {
					for (int j = 0; j < activeColumns.Count; j++) {
						// With <=, the last of equal maxima wins, so an all-zero block still sets
						// the indices before the return below.
						if (maxElem <= Math.Abs(tmpMatr[activeRows[i], activeColumns[j]])) {
							maxElem = Math.Abs(tmpMatr[activeRows[i], activeColumns[j]]);
							pivotRow = activeRows[i];
							pivotColumn = activeColumns[j];
						}
					}
				}

				// ReSharper disable CompareOfFloatsByEqualityOperator
				if (maxElem == 0) {
					// ReSharper restore CompareOfFloatsByEqualityOperator
					return 0;
				}

				// The pivot's signed value is taken here because the search used absolute values.
				maxElem = tmpMatr[pivotRow, pivotColumn];
				int s = (activeRows.IndexOf(pivotRow) + activeColumns.IndexOf(pivotColumn))%2 == 0 ? 1 : -1;
				Det *= maxElem*s;

				//нормирование строки, в которой был найден max элемен
				// ReSharper disable once ForCanBeConvertedToForeach
				for (int i = 0; i < activeColumns.Count; i++) {
					// The pivot row is divided by the pivot, whose value is already included in
					// Det.
					tmpMatr[pivotRow, activeColumns[i]] /= maxElem;
				}

				activeRows.Remove(pivotRow);
				activeColumns.Remove(pivotColumn);

				//Прямой ход метода Гаусса
				for (int i = 0; i < activeRows.Count; i++) {
					for (int j = 0; j < activeColumns.Count; j++) {
						// The multiplier tmpMatr[row, pivotColumn] lies in the pivot column, which
						// was just removed from activeColumns, so it does not change while its row
						// is updated.
						tmpMatr[activeRows[i], activeColumns[j]] -= tmpMatr[pivotRow, activeColumns[j]]*tmpMatr[activeRows[i], pivotColumn];
					}
				}
			}
			// After length − 1 steps, one row and one column remain. A 1×1 matrix skips the loop
			// and returns its only element. For an empty matrix the lists are empty and indexing
			// them throws ArgumentOutOfRangeException.
			Det *= tmpMatr[activeRows[0], activeColumns[0]];

			return Det;
		}

		/// <summary>
		/// Метод Якоби нахождения собственных векторов и собственных чисел
		/// </summary>
		/// <param name="matrix">Симметричная матриц</param>
		/// <param name="vect">Собственные вектора</param>
		/// <exception cref="ArgumentException"></exception>
		/// <returns>Матрица собственных чисил</returns>
		public static Matrix Jacobi(Matrix matrix, out Matrix vect) {
			if (!matrix.IsSquare) {
				throw new Exception("Матрица не квадратная!");
			}

			if (!IsSymmetrical(matrix)) {
				throw new Exception("Матрица не симетричная!");
			}

			int n = matrix.Rows;
			vect = UnitMatrix(n);

			Matrix tmpMatrix = new Matrix(matrix);

			int iterations = 0;

			int indexC = 0, indexR = 0;
			double eps;
			do {
				eps = 0;

				//Поиск максимального элемента под главной диагональю матрици
				for (int row = 1; row < n; row++) {
					for (int col = 0; col < row; col++) {
						if (eps <= Math.Abs(tmpMatrix[row, col])) {
							indexC = col;
							indexR = row;
							eps = Math.Abs(tmpMatrix[row, col]);
						}
					}
				}

				double w = tmpMatrix[indexC, indexR] == 0 ? double.PositiveInfinity : (tmpMatrix[indexC, indexC] - tmpMatrix[indexR, indexR])/(2*tmpMatrix[indexC, indexR]);
				double sign = w >= 0 ? 1 : -1;
				double abs = Math.Abs(w);
				// Tangent of the rotation angle. w = (a_cc − a_rr)/(2·a_cr), and t = sign(w)/(|w|
				// + √(w² + 1)) is the smaller root, so |t| ≤ 1 and the rotation stays within 45°.
				w = sign/(abs + Math.Sqrt(w*w + 1));

				// Snapshot taken before the rotation. The loop below overwrites rows and columns
				// indexC and indexR while it still needs their old values.
				Matrix tmp = new Matrix(tmpMatrix);
				// cos = 1/√(t² + 1) and sin = t·cos, so cos² + sin² = 1. For t = 1 both are about
				// 0.7071.
				double cos = 1/(Math.Sqrt(w*w + 1));
				double sin = w*cos;

				//Умножения матрицы на ортогональную матрицу слева и справа A = (~S)AS
				for (int i = 0; i < n; i++) {
					// Each row and its matching column are written together, which keeps the
					// working matrix symmetric.
					tmpMatrix[i, indexC] = tmpMatrix[indexC, i] = tmp[indexC, i]*cos + tmp[indexR, i]*sin;
					tmpMatrix[i, indexR] = tmpMatrix[indexR, i] = -tmp[indexC, i]*sin + tmp[indexR, i]*cos;
				}

				double k = cos*cos;
				double l = sin*sin;
				// The loop above also wrote the four entries where rows and columns indexC and
				// indexR cross. They are set here from the snapshot with the two-sided formula,
				// and the pivot pair is set to exactly zero.
				tmpMatrix[indexC, indexC] = tmp[indexC, indexC]*k + 2*tmp[indexC, indexR]*cos*sin + tmp[indexR, indexR]*l;
				tmpMatrix[indexR, indexR] = tmp[indexC, indexC]*l - 2*tmp[indexC, indexR]*cos*sin + tmp[indexR, indexR]*k;
				tmpMatrix[indexR, indexC] = tmpMatrix[indexC, indexR] = 0;

				tmp = UnitMatrix(n);
				tmp[indexC, indexC] = tmp[indexR, indexR] = cos;
				tmp[indexC, indexR] = -sin;
				tmp[indexR, indexC] = sin;

				// Accumulates the rotations. The columns of vect are the eigenvectors for the
				// diagonal entries of the result, in the same order.
				vect = vect*tmp;

				// Convergence measure: the sum of squares of all off-diagonal entries, with each
				// symmetric pair counted twice. The loop stops once it is at most Error (1e-9).
				eps = 0;
				for (int i = 1; i < n; i++) {
					for (int j = 0; j < i; j++) {
						double d = tmpMatrix[i, j];
						eps += 2*d*d;
					}
				}

				iterations++;
				// ReSharper disable once InvertIf
				if (iterations > (n)*200) {
					throw new ArgumentException("Решение не сходится!");
				}

			} while (Math.Abs(eps) > Error);

			return tmpMatrix;
		}

		/// <summary>
		/// Диагональные элементы матрици
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <returns>Матрица диагональных элементов</returns>
		public static double[] Diagonal(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			// Works for rectangular matrices; the length is the smaller dimension.
			var size = Math.Min(matr.Rows, matr.Columns);
			var tmp = new double[size];

			for (int i = 0; i < size; i++) {
				tmp[i] = matr[i, i];
			}

			return tmp;
		}

		/// <summary>
		/// Метод Холесскаго минимального решения системы линейных уравнений
		/// </summary>
		/// <param name="matrix">Симметричная положительно определённая матрица</param>
		/// <returns>Треугольная матрица</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static Matrix Choleski(Matrix matrix) {
			if (matrix == null) {
				throw new ArgumentNullException("matrix");
			}

			if (!matrix.IsSquare) {
				throw new Exception("Матрица не квадратная!");
			}

			int n = matrix.Rows;

			if (!IsSymmetrical(matrix)) {
				throw new Exception("Матрица не симетричная!");
			}

			Matrix tmpMatrix = new Matrix(n, n);

			// Builds an upper triangle U with Uᵀ·U = matrix, row by row. The lower triangle of the
			// result stays zero.
			for (int k = 0; k < n; k++) {
				double b = matrix[k, k];
				for (int m = 0; m < k; m++) {
					b -= tmpMatrix[m, k]*tmpMatrix[m, k];
				}

				// If the matrix is not positive definite, b becomes negative and Math.Sqrt returns
				// NaN rather than throwing. A zero b makes the divisions below produce infinities
				// or NaN.
				tmpMatrix[k, k] = b = Math.Sqrt(b);
				for (int j = k + 1; j < n; j++) {
					double a = matrix[k, j];
					for (int m = 0; m < k; m++) {
						a -= tmpMatrix[m, j]*tmpMatrix[m, k];
					}
					tmpMatrix[k, j] = a/b;
				}
			}

			return tmpMatrix;
		}

		/// <summary>
		/// Поиск максимального элемента в матрици
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="row">Строка максимального элемента</param>
		/// <param name="coll">Столбец максимального элемента</param>
		/// <returns>Максимальный элемент матрици</returns>
		public static double Max(Matrix matr, out int row, out int coll) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			// Starts at −1e300, so an empty matrix returns −1e300 with row and coll set to 0.
			// Strict > keeps the first of equal maxima, and NaN elements are never chosen.
			double max = -1e300;
			row = 0; coll = 0;
			for (int i = 0; i < matr.Rows; i++) {
				for (int j = 0; j < matr.Columns; j++) {
					if (matr[i, j] > max) {
						max = matr[i, j];
						row = i; coll = j;
					}
				}
			}

			return max;
		}

		/// <summary>
		/// Поиск максимального элемента в строке
		/// </summary>
		/// <param name="row">Строка</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="col">Колонка максимального элемента</param>
		/// <returns>Максимальный элемент строки</returns>
		public static double Max(Row row, out int col) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			double max = -1e300;
			col = 0;
			for (int i = 0; i < row.Columns; i++) {
				if (row[i] > max) {
					max = row[i];
					col = i;
				}
			}

			return max;
		}

		/// <summary>
		/// Поиск максимального элемента в столбце
		/// </summary>
		/// <param name="col">Колонка</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="row">Строка максимального элемента</param>
		/// <returns>Максимальный элеменит столбеца</returns>
		public static double Max(Column col, out int row) {
			if (col == null) {
				throw new ArgumentNullException("col");
			}

			// Starts at double.MinValue, so an empty column returns it with row set to 0.
			double max = double.MinValue;
			row = 0;
			for (int i = 0; i < col.Rows; i++) {
				if (col[i] > max) {
					max = col[i];
					row = i;
				}
			}

			return max;
		}

		/// <summary>
		/// Поиск минимального элемента в матрици
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="row">Строка минимального элемента</param>
		/// <param name="coll">Столбец минимального элемента</param>
		/// <returns>Минимальный элемент матрици</returns>
		public static double Min(Matrix matr, out int row, out int coll) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			// An empty matrix returns double.MaxValue with both indexes 0. The first of equal
			// minima wins.
			double min = double.MaxValue;
			row = 0; coll = 0;
			for (int i = 0; i < matr.Rows; i++) {
				for (int j = 0; j < matr.Columns; j++) {
					if (matr[i, j] < min) {
						min = matr[i, j];
						row = i; coll = j;
					}
				}
			}

			return min;
		}

		/// <summary>
		/// Поиск минимального элемента в строке
		/// </summary>
		/// <param name="row">Строка</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="col">Колонка минимального элемента</param>
		/// <returns>Минимальный элемент строки</returns>
		public static double Min(Row row, out int col) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			double min = double.MaxValue;
			col = 0;
			for (int i = 0; i < row.Columns; i++) {
				if (row[i] < min) {
					min = row[i];
					col = i;
				}
			}

			return min;
		}

		/// <summary>
		/// Поиск минимального элемента в столбце
		/// </summary>
		/// <param name="col">Колонка</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <param name="row">Строка минимального элемента</param>
		/// <returns>Минимальный элеменит столбеца</returns>
		public static double Min(Column col, out int row) {
			if (col == null) {
				throw new ArgumentNullException("col");
			}

			double min = double.MaxValue;
			row = 0;
			for (int i = 0; i < col.Rows; i++) {
				if (col[i] < min) {
					min = col[i];
					row = i;
				}
			}

			return min;
		}

		/// <summary>
		/// Нахождения обратной матрици с использованием метода Жорда Гаусса
		/// </summary>
		/// <param name="matrix">Квадратная матрица</param>
		/// <returns>Обратная матрица</returns>
		public static Matrix InverseMatrix(Matrix matrix) {
			// Проверка значений матрици
			Verify.Argument.IsNotNull(matrix, "matrix");
			Verify.Argument.IsTrue(matrix.IsSquare, "matrix", "Matrix is not square.");

			int n = matrix.Columns;
			Matrix tmp = new Matrix(matrix);

			Matrix result = UnitMatrix(n);
			// Gauss–Jordan over columns 0..n−2 with partial pivoting; the last column is finished
			// after the loop. Every row operation on tmp is repeated on result, which starts as
			// the identity and ends as the inverse.
			for (int i = 0; i < n - 1; i++) {
				// Поиск главного элемента в текущей колонке
				var max = 0.0;
				int maxIndex = i;
				for (int p = i; p < n; p++) {
					if (max < Math.Abs(tmp[p, i])) {
						max = Math.Abs(tmp[p, i]);
						maxIndex = p;
					}
				}

				//Если максимальный элемент равен нулю, то матрица вырожденна => обратной матрици не существует
				if (max == 0) {
					throw new ArgumentException("Матрица вырождена.");
				}

				//Если главный елемент находится не на главной диагонали, то перестнавим сторки
				if (maxIndex != i) {
					for (int j = 0; j < n; j++) {
						var c = tmp[i, j];
						tmp[i, j] = tmp[maxIndex, j];
						tmp[maxIndex, j] = c;

						c = result[i, j];
						result[i, j] = result[maxIndex, j];
						result[maxIndex, j] = c;
					}
				}

				var tmpElement = tmp[i, i];
				if (tmpElement != 1) {
					for (int m = 0; m < n; m++) {
						tmp[i, m] /= tmpElement;
						result[i, m] /= tmpElement;
					}
				}

				for (int m = 0; m < n; m++) {
					if ((tmp[m, i] != 0) && (m != i)) {
						// The multiplier is saved before the row loop because tmp[m, i] itself is
						// overwritten when j reaches i.
						tmpElement = tmp[m, i];
						for (int j = 0; j < n; j++) {
							tmp[m, j] -= tmpElement*tmp[i, j];
							result[m, j] -= tmpElement*result[i, j];
						}
					}
				}
			}

			// Columns 0..n−2 of tmp are now unit columns, and only the last column is left to
			// clear. A 1×1 input comes here directly and yields 1/a.
			var tmpEl = tmp[n - 1, n - 1];

			if (tmpEl == 0) {
				throw new ArgumentException("Матрица вырождена!!!");
			}

			for (int j = 0; j < n; j++) {
				result[n - 1, j] /= tmpEl;
			}

			// Clears the last column of tmp in the rows above, using the scaled last row of
			// result.
			for (int i = 0; i < n - 1; i++) {
				tmpEl = tmp[i, n - 1];
				for (int j = 0; j < n; j++) {
					result[i, j] -= tmpEl*result[n-1,j];
				}
			}

			return result;
		}

		/// <summary>
		/// Нахождение обратной матрици Жордановым методом
		/// </summary>
		/// <param name="matrix">Матрица</param>
		/// <returns>Обратная матрица</returns>
		[Obsolete("НЕ ВЕРНО!!!")]
		public static Matrix JordanMartixInv(Matrix matrix) {
			if (matrix.Columns != matrix.Rows) {
				throw new Exception("Матрица не квадратная!");
			}

			if (Determinant(matrix) == 0) {
				throw new Exception("Определитель равен 0. Обратная матрица не существует!");
			}
			int size = matrix.Rows;
			var tmp = new Matrix(matrix);

			for (int i = 0; i < size; i++) {
				double tmpEl = tmp[i, i];
				tmp[i, i] = 1;
				for (int j = 0; j < size; j++) {
					if (j != i) {
						tmp[i, j] *= -1;
					}
				}

				for (int a = 0; a < size; a++) {
					if (a != i) {
						for (int b = 0; b < size; b++) {
							if (b != i) {
								tmp[a, b] += tmp[a, i]*tmp[i, b]/tmpEl;
							}
						}
					}
				}
			}
			return tmp;
		}

		/// <summary>
		/// Проверка на симметричность матрици
		/// </summary>
		/// <param name="matrix">Матрица</param>
		/// <returns>True - симметрична, False - не симеитрична</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static bool IsSymmetrical(Matrix matrix) {
			if (matrix == null) {
				throw new ArgumentNullException("matrix");
			}

			//Проверка матрици на квадратность
			if (matrix.Columns != matrix.Rows) {
				return false;
			}

			for (int i = 0; i < matrix.Rows; i++) {
				for (int j = i + 1; j < matrix.Columns; j++) {
					// The tolerance Error = 1e-9 is absolute and does not scale with the entries.
					// Near 1e10, one unit in the last place is about 2e-6, so any difference at
					// all fails the test.
					if (Math.Abs((matrix[i, j] - matrix[j, i])) > Error) {
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Преображение матрици отражений
		/// </summary>
		/// <param name="matrix">Матрица</param>
		/// <param name="v">Собственные вектора</param>
		/// <returns>Преображённая матрица</returns>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <exception cref="ArgumentException">Матрица должна быть квадратной</exception>
		public static Matrix Otrag(Matrix matrix, out Matrix v) {
			return Otrag(matrix, out v, Error);
		}

		/// <summary>
		/// Преображение матрици отражений
		/// </summary>
		/// <param name="matrix">Матрица</param>
		/// <param name="v">Собственные вектора</param>
		/// <param name="error">Точность</param>
		/// <returns>Преображённая матрица</returns>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <exception cref="ArgumentException">Матрица должна быть квадратной</exception>
		public static Matrix Otrag(Matrix matrix, out Matrix v, double error) {
			if (matrix == null) {
				throw new ArgumentNullException("matrix");
			}

			if (matrix.Rows != matrix.Columns) {
				throw new ArgumentException("Матрица не квадратная");
			}

			Matrix tmp = new Matrix(matrix);
			int length = tmp.Columns;

			Matrix eMatrixt = UnitMatrix(length);
			Matrix vector = UnitMatrix(length);

			for (int i = 0; i < length - 1; i++) {
				var w = new Column(length);
				double util;

				// Repeats the two-sided reflection on column i until the entries from row i + 2
				// down have a sum of squares of at most error. The right-hand product disturbs the
				// column again, so one pass may not be enough. If the reflection vector is already
				// shorter than error, nothing is applied and the loop ends.
				do {
					util = 0;
					//Вычесление первых i-1 координат и нахождение L2(w)
					for (int j = i + 1; j < length; j++) {
						util += tmp[j, i]*tmp[j, i];
						w[j] = tmp[j, i];
					}
					var tmpVal = Math.Sqrt(tmp[i, i]*tmp[i, i] + util);

					// The reflection maps (tmp[i,i], …, tmp[n−1,i]) onto its norm times the first
					// axis. For the column (3, 4) the norm is 5, w = (−2, 4), and the reflection
					// sends (3, 4) to (5, 0).
					w[i] = tmp[i, i] - tmpVal;
					util = Math.Sqrt(w[i]*w[i] + util);

					if (util > error) {
						// Normalizing makes ots symmetric and orthogonal, so ots·tmp·ots is a
						// similarity transform and keeps the eigenvalues.
						w /= util;
						//Преобразов.отражения
						var ots = eMatrixt - 2*w*Transform(w);
						// vector collects the product of all reflections and is returned through
						// v.
						vector *= ots;
						tmp = ots*tmp*ots;

						util = 0;
						for (int j = i + 2; j < length; j++) {
							util += tmp[j, i]*tmp[j, i];
						}
					}
				} while (util > error);
			}

			v = vector;
			return tmp;
		}

		/// <summary>
		/// Нахождение детерминанта матрици. Метод Гауса приведения матрици к треугольному виду
		/// </summary>
		/// <param name="a">Матрица</param>
		/// <exception cref="ArgumentException">Матрица должна быть квадратной</exception>
		/// <returns>Детерминант</returns>
		public static double Determinant(Matrix a) {
			//Проверка на квадратность
			if (a.Rows != a.Columns) {
				throw new ArgumentException(String.Format("Матрица {0} не квадратная!!", a));
			}

			Matrix tmp = new Matrix(a);

			var size = tmp.Rows;

			double eps;
			// Example [[0, 2], [3, 4]]: the swap gives det = −1 and pivot 3 gives −3. Row 0
			// becomes (1, 4/3), and the remaining entry 2 gives −6 = 0·4 − 2·3.
			double det = 1;
			for (int i = 0; i < size - 1; i++) {
				// Rows are swapped only when the diagonal entry is exactly zero. The swap starts
				// at column i because the columns to its left are already zero in both rows.
				if (tmp[i, i] == 0) {
					// ReSharper disable once ConditionIsAlwaysTrueOrFalse
					int max = i;
					eps = 0;
					for (int j = i; j < size; j++) {
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (eps < Math.Abs(tmp[j, i])) {
							eps = Math.Abs(tmp[j, i]);
							max = j;
						}
					}

					// No nonzero entry exists at or below the diagonal in this column, so the
					// matrix is singular.
					if (max == i) {
						return 0;
					}

					for (int j = i; j < size; j++) {
						eps = tmp[i, j];
						tmp[i, j] = tmp[max, j];
						tmp[max, j] = eps;
					}
					// Each row swap flips the sign.
					det = -det;
				}

				// ReSharper disable once TooWideLocalVariableScope
				eps = tmp[i, i];
				// det takes the pivot before the row is scaled to a unit diagonal.
				det *= eps;

				// ReSharper disable once ConditionIsAlwaysTrueOrFalse
				// ReSharper disable once CompareOfFloatsByEqualityOperator
				if (eps != 1) {
					tmp[i, i] = 1;
					for (int j = i + 1; j < size; j++) {
						tmp[i, j] /= eps;
					}
				}

				for (int j = i + 1; j < size; j++) {
					// ReSharper disable once CompareOfFloatsByEqualityOperator
					if (tmp[j, i] != 0) {
						eps = tmp[j, i];
						// Set directly rather than computed, so the eliminated entry is exactly
						// zero.
						tmp[j, i] = 0;
						for (int k = i + 1; k < size; k++) {
							tmp[j, k] -= eps*tmp[i, k];
						}
					}
				}
			}

			eps = tmp[size - 1, size - 1];
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			// ReSharper disable CompareOfFloatsByEqualityOperator
			if (eps == 0) {
				// ReSharper restore CompareOfFloatsByEqualityOperator
				return 0;
			}

			det *= tmp[size - 1, size - 1];

			return det;
		}

		///  <summary>
		///  Алгоритм нахождения сообственных значений с помощью QR-разложения
		///  </summary>
		///  <param name="matr">Квадратная веществинная матрица, для квторой производится поиск сообственных значений</param>
		///  <fparam name="eigValue">Матрица собственных чисел</fparam>
		///  <fparam name="vector">Собственные векторы</fparam>
		///  <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		///  <exception cref="ArgumentException">Матрица должна быть квадратной</exception>
		///  <returns>true - есть комплексные собственные числа, false - нету комплексных сообственных чисел</returns>
		public static bool Qr(Matrix matr, out Matrix eigValue, out Matrix vector) {
			return Qr(matr, out eigValue, out vector, Error);
		}

		///  <summary>
		///  Алгоритм нахождения сообственных значений с помощью QR-разложения
		///  </summary>
		///  <param name="matr">Квадратная веществинная матрица, для квторой производится поиск сообственных значений</param>
		///  <fparam name="eigValue">Матрица собственных чисел</fparam>
		///  <fparam name="vector">Собственные векторы</fparam>
		///  <param name="error">Точность</param>
		///  <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		///  <exception cref="ArgumentException">Матрица должна быть квадратной</exception>
		///  <returns>true - есть комплексные собственные числа, false - нету комплексных сообственных чисел</returns>
		public static bool Qr(Matrix matr, out Matrix eigValue, out Matrix vector, double error) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			if (matr.Rows != matr.Columns) {
				throw new ArgumentException("Матрица не квадратная.");
			}

			eigValue = new Matrix(matr);
			int n = eigValue.Columns;

			Matrix e = UnitMatrix(n);
			vector = UnitMatrix(n);
			var tmpE = new Column(n);

			bool converged;
			do {
				Matrix p = UnitMatrix(n);

				// One QR step. The reflections turn eigValue into R while p collects their product
				// Q, and eigValue·p after the loop gives R·Q, which is similar to the previous
				// matrix.
				for (int k = 0; k < n - 1; k++) {
					var w = new Column(n);
					double sum = (eigValue[k, k]*eigValue[k, k]);
					for (int i = k + 1; i < n; i++) {
						sum += eigValue[i, k]*eigValue[i, k];
						w[i] = eigValue[i, k];
					}

					// The norm is added with the sign of the diagonal entry to avoid cancellation
					// in w[k]. A zero diagonal takes the positive sign.
					w[k] = eigValue[k, k] + (eigValue[k, k] >= 0 ? 1 : -1)*Math.Sqrt(sum);
					var wNorm = Norm(w);
					if (wNorm == 0) {
						continue;
					}
					w /= wNorm;

					// Reflection I − 2·w·wᵀ. Since w has unit length, this matrix is orthogonal
					// and is its own inverse.
					Matrix tmp = e - 2*w*Transform(w);

					p *= tmp;
					eigValue = tmp*eigValue;
				}

				eigValue = eigValue*p;
				// Accumulates the product of all Q factors over every step.
				vector = vector*p;
				converged = true;

				// ReSharper disable once ForCanBeConvertedToForeach
				for (int i = 0; i < n; i++) {
					// The two entries of a 2×2 block with complex eigenvalues keep rotating, so
					// they are not tested.
					if (i < n - 1 && Math.Pow(eigValue[i, i] - eigValue[i + 1, i + 1], 2) + 4*eigValue[i, i + 1]*eigValue[i + 1, i] < 0) {
						i++;
						continue;
					}
					if (Math.Abs(tmpE[i] - eigValue[i, i]) > error) {
						converged = false;
						break;
					}
				}

				tmpE = (Column) Diagonal(eigValue);
			} while (!converged);

			// A subdiagonal entry that has not decayed marks a 2×2 block, which is reported as a
			// complex pair. Its square is tested against √error: with the default 1e-9, |a| above
			// about 0.0056 returns true.
			for (int i = 0; i < n - 1; i++) {
				if (eigValue[i + 1, i]*eigValue[i + 1, i] > Math.Sqrt(error)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Холетиское преображение Хаусхолдера
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <exception cref="ArgumentException">Матрица должна быть квадратной и симетричной</exception>
		public static Matrix Householder(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			if (!matr.IsSquare) {
				throw new ArgumentException("Матрица не квадратная!");
			}

			if (!IsSymmetrical(matr)) {
				throw new ArgumentException("Матрица не симметричная!");
			}

			Matrix tmp = new Matrix(matr);
			var length = tmp.Rows;

			// Stops at length − 2 because the last 2×2 block is already tridiagonal. The result is
			// similar to the input, and the reflections are not returned.
			for (int k = 0; k < length - 2; k++) {
				double a = 0;
				var w = new Column(length);
				double p;
				for (int i = k + 1; i < length; i++) {
					a += tmp[i, k]*tmp[i, k];
					w[i] = tmp[i, k];
				}
				if (a == 0) {
					continue;
				}
				// a takes the sign of the subdiagonal entry x = tmp[k+1,k], so that w[k+1] = x + a
				// adds like signs without cancellation.
				a = (tmp[k + 1, k] >= 0 ? 1 : -1)*Math.Sqrt(a);
				// p is the length of the unscaled w. The column below the diagonal has squared
				// length a², so |w|² = a² + 2·x·a + a². Dividing by p gives a unit w.
				p = Math.Sqrt(2*tmp[k + 1, k]*a + 2*a*a);
				w[k + 1] += a;
				w /= p;
				// Rank-two form of H·A·H = A − 2(w·zᵀ + z·wᵀ), with u = A·w and z = u − (wᵀu)·w.
				// It replaces two full matrix products.
				var u = tmp*w;
				u[k] = 0;
				var c = Transform(w)*u;
				var z = u - c*w;

				// Row and column k are known in advance. The reflection leaves −a on the
				// subdiagonal and zeros below it, so they are written directly and the update
				// covers only the trailing block.
				tmp[k, k + 1] = tmp[k + 1, k] = -a;
				for (int i = k + 2; i < length; i++) {
					tmp[k, i] = tmp[i, k] = 0;
				}
				for (int i = k + 1; i < length; i++) {
					for (int j = k + 1; j < length; j++) {
						tmp[i, j] -= 2*(w[i]*z[j] + z[i]*w[j]);
					}
				}
			}

			return tmp;
		}

		/// <summary>
		/// Метод Гауса посика решения системы линейных уровнений
		/// </summary>
		/// <param name="matrix">Квадратная матрица</param>
		/// <param name="column">Колонка правых частей системы линейных уровнений</param>
		/// <exception cref="ArgumentException">Количество неизвестных не соотвествует длинне системы линейных уровнений</exception>
		/// <returns>Решение системы линейных уровнений</returns>
		public static Column Gaus(Matrix matrix, Column column) {
			// Null arguments are not checked and throw NullReferenceException on the first member
			// access.
			if (matrix.Rows != matrix.Columns) {
				throw new ArgumentException(String.Format("Матрица {0} не квадратная!!", matrix));
			}

			if (matrix.Columns != column.Rows) {
				throw new ArgumentException(String.Format("Не соответствие размеров матрицы {0} и столбца{1}", matrix, column));
			}

			Matrix a = new Matrix(matrix);
			Column y = new Column(column);

			int size = a.Rows;

			double b;
			for (int i = 0; i < size - 1; i++) {
				// Pivoting happens only on an exact zero diagonal, and the right-hand side y is
				// swapped along with the rows.
				if (a[i, i] == 0) {
					var max = i;
					b = 0;
					for (int j = i; j < size; j++) {
						if (b < Math.Abs(a[j, i])) {
							b = Math.Abs(a[j, i]);
							max = j;
						}
					}

					if (max == i) {
						throw new MatrixException("Матрица вырождена!!!");
					}

					for (int j = i; j < size; j++) {
						b = a[i, j];
						a[i, j] = a[max, j];
						a[max, j] = b;
					}

					b = y[i];
					y[i] = y[max];
					y[max] = b;

				}


				// Rows are scaled to a unit diagonal, so back substitution needs no division
				// except for the last row.
				b = a[i, i];

				// ReSharper disable once CompareOfFloatsByEqualityOperator
				if (b != 0) {
					a[i, i] = 1;
					for (int k = i + 1; k < size; k++) {
						a[i, k] /= b;
					}

					y[i] /= b;
				}

				for (int j = i + 1; j < size; j++) {
					// ReSharper disable once CompareOfFloatsByEqualityOperator
					if (a[j, i] != 0) {
						b = a[j, i];
						a[j, i] = 0;
						// ReSharper disable once ForCanBeConvertedToForeach
						for (int k = i + 1; k < size; k++) {
							a[j, k] -= b*a[i, k];
						}

						y[j] -= b*y[i];
					}
				}
			}

			b = a[size - 1, size - 1];
			// ReSharper disable once CompareOfFloatsByEqualityOperator
			if (b == 0) {
				throw new MatrixException("Матрица вырождена!!!");
			}

			y[size - 1] /= b;
			a[size - 1, size - 1] = 1;

			// Column-oriented back substitution: once y[i] is final, its contribution is removed
			// from every row above.
			for (int i = size - 1; i > 0; i--) {
				b = y[i];

				for (int j = i - 1; j > -1; j--) {
					y[j] -= a[j, i]*b;
					a[j, i] = 0;
				}
			}
			return y;
		}

		/// <summary>
		/// Метод наименьших квадратов поиска решения системы линейных уровнений
		/// </summary>
		/// <param name="a">Квадратная матрица</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <returns></returns>
		public static Column LeastSquares(Matrix a) {
			if (a == null) {
				throw new ArgumentNullException("a");
			}

			// Finds x with |x| = 1 that minimizes |a·x|, which is the eigenvector of aᵀ·a with the
			// smallest eigenvalue. aᵀ·a is symmetric, as Jacobi requires.
			Matrix tmp = Transform(a)*a;
			Matrix eigVectors;

			tmp = Jacobi(tmp, out eigVectors);


			int col = 0;
			var min = double.MaxValue;

			for (int i = 0; i < tmp.Rows; i++) {
				// ReSharper disable once InvertIf
				if (min >= tmp[i, i]) {
					col = i;
					min = tmp[i, i];
				}
			}
			Column rest = new Column(tmp.Rows);

			// ReSharper disable once ForCanBeConvertedToForeach
			for (int i = 0; i < eigVectors.Rows; i++) {
				// The columns of the accumulated rotations have unit length. The sign of the
				// result is arbitrary.
				rest[i] = eigVectors[i, col];
			}
			return rest;
		}

		/// <summary>
		/// Нахождения суммы построчно
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <returns>Строка сумм</returns>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		public static Column SumFromRows(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			Column result = new Column(matr.Rows);

			for (int i = 0; i < matr.Rows; i++) {
				for (int j = 0; j < matr.Columns; j++) {
					result[i] += matr[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Нахождения суммы в строке
		/// </summary>
		/// <param name="row">Строка</param>
		/// <returns>Сумма в строке</returns>
		/// <exception cref="ArgumentNullException">Строка не может быть null</exception>
		public static double SumFromRow(Row row) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			// ReSharper disable once TooWideLocalVariableScope
			double result = 0;

			// ReSharper disable once ForCanBeConvertedToForeach
			for (int i = 0; i < row.Columns; i++) {
				result += row[i];
			}

			return result;
		}

		/// <summary>
		/// Нахождения суммы построколоночно
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <returns>Строка сумм</returns>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		public static Row SumFromCols(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			Row result = new Row(matr.Columns);

			for (int j = 0; j < matr.Columns; j++) {
				for (int i = 0; i < matr.Rows; i++) {
					result[j] += matr[i, j];
				}
			}
			return result;
		}

		/// <summary>
		/// Нахождения суммы в столбце
		/// </summary>
		/// <param name="col">Столбец</param>
		/// <returns>Сумма в столбце</returns>
		/// <exception cref="ArgumentNullException">Столбец не может быть null</exception>
		public static double SumFromCol(Column col) {
			if (col == null) {
				throw new ArgumentNullException("col");
			}

			// ReSharper disable once TooWideLocalVariableScope
			double result = 0;

			// ReSharper disable once ForCanBeConvertedToForeach
			for (int i = 0; i < col.Rows; i++) {
				result += col[i];
			}

			return result;
		}

		/// <summary>
		/// Нахождения произведения построчно
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <returns>Матрица произведения</returns>
		public static Column ProdFromRows(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			Column result = new Column(matr.Rows);

			for (int i = 0; i < matr.Rows; i++) {
				// Starts from 1, the neutral element, so a matrix with no columns yields 1 in
				// every row.
				result[i] = 1;
				for (int j = 0; j < matr.Columns; j++) {
					result[i] *= matr[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Нахождения произведения построколоночно
		/// </summary>
		/// <param name="matr">Матрица</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <returns>Матрица произведения</returns>
		public static Row ProdFromCols(Matrix matr) {
			if (matr == null) {
				throw new ArgumentNullException("matr");
			}

			var rows = matr.Rows;
			var cols = matr.Columns;

			Row result = new Row(cols);

			for (int j = 0; j < cols; j++) {
				// Starts from 1, so a matrix with no rows yields 1 in every column.
				result[j] = 1;
				// ReSharper disable once ForCanBeConvertedToForeach
				for (int i = 0; i < rows; i++) {
					result[j] *= matr[i, j];
				}
			}

			return result;
		}

		/// <summary>
		/// Нахождения длинны колонки
		/// </summary>
		/// <param name="col">Колонка</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <returns>Длинна колонки</returns>
		public static double Norm(Column col) {
			if (col == null) {
				throw new ArgumentNullException("col");
			}

			// ReSharper disable once TooWideLocalVariableScope
			double result = 0;

			// ReSharper disable once ForCanBeConvertedToForeach
			for (int i = 0; i < col.Rows; i++) {
				// There is no scaling. Components above about 1.3e154 overflow when squared, and
				// the result becomes infinity.
				result += col[i]*col[i];
			}

			return Math.Sqrt(result);
		}

		/// <summary>
		/// Нахождения длинны строки
		/// </summary>
		/// <param name="row">Колонка</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <returns>Длинна строки</returns>
		public static double Norm(Row row) {
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			// ReSharper disable once TooWideLocalVariableScope
			double result = 0;

			// ReSharper disable once ForCanBeConvertedToForeach
			for (int i = 0; i < row.Columns; i++) {
				result += row[i]*row[i];
			}

			return Math.Sqrt(result);
		}

		/// <summary>
		/// (Неинвариантная сортировка методом пузырька) Сортировка колонки или строки
		/// </summary>
		/// <param name="matrix">Колонка или строка</param>
		/// <param name="desc">По возрастанию (false) или по убыванию (true)</param>
		/// <exception cref="ArgumentNullException">Матрица не может быть null</exception>
		/// <exception cref="MatrixException">Матрица должна быть либо строкой либо колонкой</exception>
		/// <returns>Ключи, указывающие по какому индексу была произведена сортировка</returns>
		public static int[] Sort(Matrix matrix, bool desc) {
			if (matrix == null) {
				throw new ArgumentNullException("matrix");
			}

			if (matrix.Rows > 1 && matrix.Columns > 1) {
				throw new MatrixException("Матрица должны быть либо строкой, либо столбцом");
			}

			// Accepts a single row or column, and a 1×1 input is treated as a column. A copy is
			// sorted, so the input does not change.
			int count = Math.Max(matrix.Rows, matrix.Columns);
			int[] indexes = new int[count];
			bool isRow = matrix.Rows < matrix.Columns;
			for (int i = 0; i < count; i++) {
				indexes[i] = i;
			}

			Matrix tmp = new Matrix(matrix);
			// Swaps happen only on strict inequality, so equal values keep their original order. A
			// NaN element stays in place and no element moves past it.
			for (int i = 0; i < count-1; i++) {
				for (int j = 0; j < count-i-1; j++) {
					if (desc) {
						if (isRow)
						{
							if (tmp[0, j] < tmp[0, j + 1])
							{
								var doub = tmp[0, j + 1];
								tmp[0, j + 1] = tmp[0, j];
								tmp[0, j] = doub;

								var ind = indexes[j];
								indexes[j] = indexes[j + 1];
								indexes[j + 1] = ind;
							}
						}
						else
						{
							if (tmp[j, 0] < tmp[j + 1, 0])
							{
								var doub = tmp[j + 1, 0];
								tmp[j + 1, 0] = tmp[j, 0];
								tmp[j, 0] = doub;

								var ind = indexes[j];
								indexes[j] = indexes[j + 1];
								indexes[j + 1] = ind;
							}
						}
					}
					else {
						if (isRow) {
							if (tmp[0, j] > tmp[0, j + 1]) {
								var doub = tmp[0, j + 1];
								tmp[0, j + 1] = tmp[0, j];
								tmp[0, j] = doub;

								var ind = indexes[j];
								indexes[j] = indexes[j+1];
								indexes[j+1] = ind;
							}
						}
						else
						{
							if (tmp[j, 0] > tmp[j + 1, 0])
							{
								var doub = tmp[j + 1, 0];
								tmp[j + 1, 0] = tmp[j, 0];
								tmp[j, 0] = doub;

								var ind = indexes[j];
								indexes[j] = indexes[j + 1];
								indexes[j + 1] = ind;
							}
						}
					}
				}
			}

			// indexes[k] is the original position of the k-th element in sorted order. For
			// example, (3, 1, 2) sorted ascending gives (1, 2, 0).
			return indexes;
		}
		/// <summary>
		/// Обработка матрици кастомным методом
		/// </summary>
		/// <param name="matrix">Матрица</param>
		/// <param name="proc">Метод обработки</param>
		/// <returns>Обработанная матрица</returns>
		/// <exception cref="ArgumentNullException">Матрица или метод обработки не может быть null</exception>
		public static Matrix Process(Matrix matrix, FuncProcess proc) {
			if (matrix == null) {
				throw new ArgumentNullException("matrix");
			}

			if (proc == null) {
				throw new ArgumentNullException("proc");
			}

			// Returns a new matrix and leaves the input unchanged. proc is called once per
			// element, row by row.
			Matrix tmp = new Matrix(matrix.Rows, matrix.Columns);

			for (var i = 0; i < matrix.Rows; i ++) {
				for (int j = 0, cols=matrix.Columns; j < cols; j++) {
					tmp[i, j] = proc(matrix[i, j]);
				}
			}

			return tmp;
		}

		#endregion Методы
	}
}
