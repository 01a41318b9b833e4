/*
 * Event data that carries one matrix reference, stored as given without a null check.
 */
using System;
using System.Runtime.CompilerServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    public sealed class MatrixEventArgs : EventArgs
    {
        public MatrixEventArgs(IMatrix matrix)
        {
            Matrix = matrix;
        }



        public IMatrix Matrix { get; }
    }
}
