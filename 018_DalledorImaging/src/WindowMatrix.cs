/*
 * Exposes a movable rectangular view over an IMatrix<T>, translating window-relative coordinates
 * to the underlying matrix by adding the window's X and Y. The size is fixed at construction,
 * while X and Y can be moved, each checked so the window stays inside the matrix.
 */
namespace Dalledor.Imaging {
    public class WindowMatrix<T> where T : unmanaged {
        private readonly IMatrix<T> _matrix;
        private int _x;
        private int _y;
        private readonly int _width;

        public T this[int x, int y] {
            get {
                // Reads through to the shared matrix; no pixels are copied, so changes to the
                // matrix show through the window.
                return this._matrix[this._x + x, this._y + y];
            }
        }

        public int X {
            get {
                return this._x;
            }
            set {
                // The upper bound is the matrix width minus the window width, so a 10-wide window
                // on a 100-wide matrix bounds X by 90.
                Verify.Argument.IsInRange(0, value, this._matrix.Width - this._width, "value");
                this._x = value;
            }
        }

        public int Y {
            get {
                return this._y;
            }
            set {
                Verify.Argument.IsInRange(0, value, this._matrix.Height - this.Height, "value");
                this._y = value;
            }
        }

        public int Width {
            get {
                return this._width;
            }
        }

        public int Height { get; }

        public WindowMatrix([NotNull] IMatrix<T> matrix, int x, int y, int width, int height) {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            Verify.Argument.IsInRange(0, x, matrix.Width - width, "x");
            Verify.Argument.IsInRange(0, y, matrix.Height - height, "y");
            this._matrix = matrix;
            this._x = x;
            this._y = y;
            this._width = width;
            this.Height = height;
        }

        public WindowMatrix([NotNull] IMatrix<T> matrix, int width, int heigth)
          : this(matrix, 0, 0, width, heigth) {
        }
    }
}
