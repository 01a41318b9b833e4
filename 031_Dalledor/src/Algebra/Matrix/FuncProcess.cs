/*
 * Declares a delegate that maps one double to another double.
 */
namespace Dalledor.Algebra.Matrix {
    public delegate double FuncProcess(double param);
}
