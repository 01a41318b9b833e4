/*
 * Defines vehicle type classifier parameters that carry no settings. Its serializer exchanges
 * nothing with storage, so Load returns a fresh empty instance and Save leaves the writer
 * untouched.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class VehicleTypeClassifierParameters
    {
        public VehicleTypeClassifierParameters() { }

        [NotNull]
        public static IParametersSerializer<VehicleTypeClassifierParameters> Serializer { get; } = new SerializerImpl();

        [NotNull]
        public static VehicleTypeClassifierParameters Defaults { get; } = new VehicleTypeClassifierParameters();

        private sealed class SerializerImpl : IParametersSerializer<VehicleTypeClassifierParameters>
        {
            /// <summary>
            /// The reader is neither checked nor read, and each call returns a new instance rather
            /// than Defaults.
            /// </summary>
            public VehicleTypeClassifierParameters Load(IObjectStorageReader reader) => new VehicleTypeClassifierParameters();

            public void Save(VehicleTypeClassifierParameters parameters, IObjectStorageWriter writer) {}
        }
    }
}
