/*
 * Exception type for matrix shape and index errors, carrying only a message.
 */
using System;

namespace Dalledor.Algebra.Matrix {
    public class MatrixException : Exception {
        /// <summary>
        /// Конструктор
        /// </summary>
        public MatrixException(string message)
            : base(message) {
        }
    }
}
