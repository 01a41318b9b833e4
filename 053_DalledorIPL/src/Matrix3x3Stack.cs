/*
 * Keeps a stack of running 3x3 matrix products, so the top holds the combination of every matrix
 * pushed since the stack was empty, and popping returns to the previous combination.
 */
using System.Collections.Generic;

namespace Dalledor.IPL;

public class
    Matrix3x3Stack
{
    private readonly Stack<Matrix3x3> _stack;

    public
        Matrix3x3Stack()
    {
        _stack = new Stack<Matrix3x3>();
    }

    public int
        Count =>
            _stack.Count;

    public void
        Push(
            Matrix3x3 matrix)
    {
        Verify.Argument.IsNotNull(
                   matrix,
                   "matrix");

        // Pushing A then B leaves B * A on top, with the newest matrix on the left.
        _stack.Push(
            _stack.Count == 0 ?
                         matrix.Clone() :
                         matrix * _stack.Peek());
    }

    public Matrix3x3?
        Peek()
    {
        if (_stack.Count == 0) {
            return null;
        }
        else {
            return _stack.Peek();
        }
    }

    public Matrix3x3
        Pop()
    {
        Verify.State.IsTrue(
                   _stack.Count > 0,
                   "Stack is empty.");

        return _stack.Pop();
    }
}
