using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Processor for model with data processing methods.
    /// </summary>
    public partial class ModelProcessor
    {
        /// <summary>
        /// This scratch buffer holds InputsCount values and is allocated once, then shared by every
        /// call on this instance.
        /// </summary>
        private readonly double[] _tempArray;

        /// <summary>
        /// Initializes new instance of <see cref="ModelProcessor"/> class.
        /// </summary>
        /// <param name="model"></param>
        public ModelProcessor(Model model)
        {
            Verify.Argument.IsNotNull(model, nameof(model));

            Model = model;
            _tempArray = new double[model.InputsCount];
        }

        /// <summary>
        /// Gets a model.
        /// </summary>
        [NotNull]
        public Model Model { get; }

        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="inputSample">The input sample.</param>
        /// <param name="outputSample">Output sample.</param>
        /// <exception cref="ArgumentException"><paramref name="inputSample"/> length is not equal to <see cref="Model.InputsCount"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="outputSample"/> length is not equal to <see cref="Model.OutputsCount"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="inputSample"/> offset is out of array.</exception>
        /// <exception cref="ArgumentException"><paramref name="outputSample"/> offset is out of array.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="inputSample"/> or <paramref name="outputSample"/> is null.</exception>
        public void Process(double[] inputSample, double[] outputSample)
        {
            // Zero offsets make the whole arrays act as the sample buffers.
            ProcessCore(inputSample, 0, outputSample, 0);
        }
        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="inputSample">The input sample.</param>
        /// <param name="outputSample">Output sample.</param>
        /// <exception cref="ArgumentException"><paramref name="inputSample"/> length is not equal to <see cref="Model.InputsCount"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="outputSample"/> length is not equal to <see cref="Model.OutputsCount"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="inputSample"/> or <paramref name="outputSample"/> is null.</exception>
        public void Process(ArraySegment<double> inputSample, ArraySegment<double> outputSample)
        {
            // A default ArraySegment has a null Array, which is passed on unchanged.
            ProcessCore(inputSample.Array, inputSample.Offset, outputSample.Array, outputSample.Offset);
        }

        /// <summary>
        /// Multiplies element by element until output reaches outputEnd; input and norm must hold
        /// at least that many values. For example, input 4 with norm 0.5 gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void NormalizeInput(double* input, double* output, double* outputEnd, double* norm)
        {
            while (output != outputEnd)
            {
                *output = *input * *norm;

                output++;
                input++;
                norm++;
            }
        }
        /// <summary>
        /// Takes the squared distance r² between the input and one sample point, then returns
        /// r²·ln(r²/kt)+kn. When r² equals kt, ln is 0 and the result is kn.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe double CalcMx(double* input, double* inputEnd, double* points, double kt, double kn)
        {
            double mx = 0;

            while (input != inputEnd)
            {
                var temp = *input - *points;

                mx += temp * temp;


                input++;
                points++;
            }

            // ln(0) is negative infinity and 0 times infinity is NaN, so a zero distance takes kn
            // directly, which is also the limit of the formula as r² approaches 0.
            if (mx > 0)
            {
                mx = mx * System.Math.Log(mx / kt) + kn;
            }
            else
            {
                mx = kn;
            }

            return mx;
        }
        /// <summary>
        /// Overwrites the outputs and returns the advanced coefficient pointer, so the next call
        /// starts at the following sample's OutputsCount coefficients.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe double* SetOutput(double* output, double* outputEnd, double* coefficients, double mx)
        {
            while (output != outputEnd)
            {
                *output = mx * *coefficients;

                output++;
                coefficients++;
            }

            return coefficients;
        }
        /// <summary>
        /// Adds to the existing outputs, so the outputs must first be initialised by SetOutput.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe double* ModifyOutput(double* output, double* outputEnd, double* coefficients, double mx)
        {
            while (output != outputEnd)
            {
                *output = *output + mx * *coefficients;

                output++;
                coefficients++;
            }

            return coefficients;
        }
    }
}
