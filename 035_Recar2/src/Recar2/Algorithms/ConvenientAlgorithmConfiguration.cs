/*
 * Ties the name Convenient to the serializer and defaults of ConvenientAlgorithmParameters, for
 * registration in a composite configuration.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    sealed class ConvenientAlgorithmConfiguration : SerializableConfiguration<ConvenientAlgorithmParameters>
    {
        public ConvenientAlgorithmConfiguration()
            : base(new ConfigurationName("Convenient"), ConvenientAlgorithmParameters.Serializer, ConvenientAlgorithmParameters.Defaults)
        {
        }
    }
}
