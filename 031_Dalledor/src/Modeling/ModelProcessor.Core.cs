using System;

namespace Dalledor.Modeling
{
    public partial class ModelProcessor
    {
        /// <summary>
        /// Evaluates the model at one input sample: the input is scaled by the normalization vector
        /// into the scratch buffer; then for every sample point s, mx = r²·ln(r²/kt)+kn of the
        /// distance to it weights that point's OutputsCount coefficients, and the outputs are the
        /// sums over all points. InputsCount values are read from input at inputOffset and
        /// OutputsCount values written to output at outputOffset.
        /// </summary>
        private unsafe void ProcessCore(double[] input, int inputOffset, double[] output, int outputOffset)
        {
            Verify.Argument.IsNotNull(input, "inputSample");
            Verify.Argument.IsNotNull(output, "outputSample");
            Verify.Argument.IsTrue(inputOffset >= 0 && inputOffset <= input.Length, "inputSample", "Offset is out of array.");
            Verify.Argument.IsTrue(outputOffset >= 0 && outputOffset <= output.Length, "outputSample", "Offset is out of array.");
            Verify.Argument.IsTrue(input.Length - inputOffset >= Model.InputsCount, "inputSample", $"Sample must contain {nameof(Model.InputsCount)} items.");
            Verify.Argument.IsTrue(output.Length - outputOffset >= Model.OutputsCount, "outputSample", $"Sample must contain {nameof(Model.OutputsCount)} items.");

            var inputsCount = Model.InputsCount;
            var outputsCount = Model.OutputsCount;

            fixed (double* pInput = input)
            fixed (double* pOutput = output)
            fixed (double* pTemp = _tempArray)
            fixed (double* pNorm = Model.NormalizationVector)
            fixed (double* pPoints = Model.Points)
            fixed (double* pCoefficients = Model.Coefficients)
            {
                var temp = pTemp;
                var tempEnd = pTemp + inputsCount;
                var outputStart = pOutput + outputOffset;
                var outputEnd = outputStart + outputsCount;

                NormalizeInput(pInput + inputOffset, temp, tempEnd, pNorm);

                var points = pPoints;
                var coefficients = pCoefficients;
                for (int sample = 0; sample < Model.SamplesCount; sample++)
                {
                    var mx = CalcMx(temp, tempEnd, points, Model.Kt, Model.Kn);
                    points += inputsCount;
                    coefficients = sample == 0
                        ? SetOutput(outputStart, outputEnd, coefficients, mx)
                        : ModifyOutput(outputStart, outputEnd, coefficients, mx);
                }
            }
        }
    }
}
