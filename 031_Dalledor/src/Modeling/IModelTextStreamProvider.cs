using System.IO;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Opens the three text files of a model (normalization vector, points, coefficients) for
    /// reading, or creates them for writing. The caller owns each stream returned.
    /// </summary>
    public interface IModelTextStreamProvider
    {
        Stream OpenNormalizationStream();
        Stream OpenCoefficientsStream();
        Stream OpenPointsStream();

        Stream CreateNormalizationStream();
        Stream CreateCoefficientsStream();
        Stream CreatePointsStream();
    }
}
