/*
 * Registers RecogStencilAlgParameters as a serializable configuration named PlateRecognition,
 * passing that class's serializer and Defaults to the base.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms;

internal sealed class PlateRecognitionPhaseConfiguration
    : SerializableConfiguration<RecogStencilAlgParameters>
{
    public PlateRecognitionPhaseConfiguration()
        : base(
            new ConfigurationName("PlateRecognition"), RecogStencilAlgParameters.Serializer,
            RecogStencilAlgParameters.Defaults)
    {
    }
}
