/*
 * Registers the convenient algorithm parameters as a configuration named "Convenient", using their
 * serializer and their default values.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public sealed class ConvenientAlgorithmConfiguration : SerializableConfiguration<ConvenientAlgorithmParameters>
    {
        public ConvenientAlgorithmConfiguration()
            : base(new ConfigurationName("Convenient"), ConvenientAlgorithmParameters.Serializer, ConvenientAlgorithmParameters.Defaults)
        {
        }
    }
}
