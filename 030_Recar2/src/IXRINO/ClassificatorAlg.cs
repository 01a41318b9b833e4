/*
 * Picks the winning class from a vector of model outputs.
 */
namespace Recar2.IXRINO
{
    internal static class ClassificatorAlg
    {
        public static int GetClass(double[] output)
        {
            int maxIndex = 0;
            double max = output[0];
            for (int i = 1; i < output.Length; i++)
            {
                if (output[i] > max)
                {
                    max = output[i];
                    maxIndex = i;
                }
            }
            
            // Only strictly greater values replace the maximum, so ties go to the lowest index; a
            // maximum of 0 or less yields -1, and an empty array throws on output[0].
            if (max > 0)
            {
                return maxIndex;
            }

            return -1;
        }
    }
}
