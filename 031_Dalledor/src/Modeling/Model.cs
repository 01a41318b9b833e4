using System;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Represents a model.
    /// </summary>
    public class Model
    {
        /// <summary>
        /// Creates new instance of <see cref="Model"/>.
        /// </summary>
        /// <param name="inputsCount">The number of inputs.</param>
        /// <param name="outputsCount">The number of outputs.</param>
        /// <param name="samplesCount">The number of samples.</param>
        /// <param name="normalizationVector">The normalization vector.</param>
        /// <param name="points">The points array.</param>
        /// <param name="coefficients">The coefficients array.</param>
        /// <param name="kt">The Kt value.</param>
        /// <param name="kn">The Kn value.</param>
        /// <param name="sm">The Sm value.</param>
        /// <exception cref="ArgumentException">Any parameter contains invalid data.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="points"/>, <paramref name="normalizationVector"/>, or <paramref name="coefficients"/> is <c>null</c>.</exception>
        public Model(int inputsCount, int outputsCount, int samplesCount, double[] normalizationVector, double[] points, double[] coefficients, double kt, double kn, double sm)
        {
            // All three counts must be greater than zero, so the array length checks below never
            // accept empty arrays.
            Verify.Argument.IsPositive(inputsCount, nameof(inputsCount));
            Verify.Argument.IsPositive(outputsCount, nameof(outputsCount));
            Verify.Argument.IsPositive(samplesCount, nameof(samplesCount));
            Verify.Argument.IsNotNull(points, nameof(points));
            Verify.Argument.IsNotNull(normalizationVector, nameof(normalizationVector));
            Verify.Argument.IsNotNull(coefficients, nameof(coefficients));
            // Points and coefficients are flat arrays. For example, 3 inputs, 2 outputs and 4
            // samples need 12 points and 8 coefficients.
            Verify.Argument.IsTrue(points.Length == inputsCount * samplesCount, nameof(points), $"{nameof(points)} array must contain {nameof(inputsCount)} * {nameof(samplesCount)} items.");
            Verify.Argument.IsTrue(normalizationVector.Length == inputsCount, nameof(normalizationVector), $"{nameof(normalizationVector)} must contain {nameof(inputsCount)} items.");
            Verify.Argument.IsTrue(coefficients.Length == outputsCount * samplesCount, nameof(coefficients), $"{nameof(coefficients)} array must contain {nameof(outputsCount)} * {nameof(samplesCount)} items.");

            // The arrays are stored by reference, so later changes made by the caller show through
            // this model.
            this.Points = points;
            NormalizationVector = normalizationVector;
            Coefficients = coefficients;
            InputsCount = inputsCount;
            OutputsCount = outputsCount;
            SamplesCount = samplesCount;
            Kt = kt;
            Kn = kn;
            Sm = sm;
        }

        /// <summary>
        /// Gets the Kt coefficient.
        /// </summary>
        public double Kt { get; }
        /// <summary>
        /// Gets the Kn coefficient.
        /// </summary>
        public double Kn { get; }
        /// <summary>
        /// Gets the Sm.
        /// </summary>
        public double Sm { get; }
        /// <summary>
        /// Gets the number of inputs.
        /// </summary>
        public int InputsCount { get; }
        /// <summary>
        /// Gets the number of outputs.
        /// </summary>
        public int OutputsCount { get; }
        /// <summary>
        /// Gets the number of samples.
        /// </summary>
        public int SamplesCount { get; }
        /// <summary>
        /// Gets the points array.
        /// <para>This array must contain <see cref="InputsCount"/> x <see cref="SamplesCount"/> items.</para>
        /// </summary>
        public double[] Points { get; }
        /// <summary>
        /// Gets the normalization vector.
        /// <para>This vector must contain <see cref="InputsCount"/> items.</para>
        /// </summary>
        public double[] NormalizationVector { get; }
        /// <summary>
        /// Gets the coefficients array.
        /// <para>This array must contain <see cref="OutputsCount"/> x <see cref="SamplesCount"/> items.</para>
        /// </summary>
        public double[] Coefficients { get; }
    }
}
