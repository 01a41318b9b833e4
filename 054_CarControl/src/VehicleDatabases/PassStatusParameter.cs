/*
 * Wraps an optional PassStatus as a stored setting, with a Defaults instance holding null and a
 * nested serializer for storage.
 */
using CarControl.DataStorage;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace CarControl.VehicleDatabases
{
    public sealed class PassStatusParameter
    {
        public static PassStatusParameter Defaults { get; } = new PassStatusParameter(passStatus: null);

        public static IParametersSerializer<PassStatusParameter> Serializer { get; } = new PassStatusParameterSerializer();

        public PassStatusParameter(PassStatus? passStatus)
        {
            PassStatus = passStatus;
        }

        public PassStatus? PassStatus { get; }


        private sealed class PassStatusParameterSerializer : IParametersSerializer<PassStatusParameter>
        {
            public PassStatusParameter Load(IObjectStorageReader reader)
            {
                // Reads the PassStatus parameter's Value attribute and falls back to the Defaults
                // value of null when it is absent. Save writes under the same names, so the two
                // must stay in step.
                return new PassStatusParameter(passStatus: reader.TryReadParameter<PassStatus?>(
                    "PassStatus", "Value", Defaults.PassStatus));
            }

            public void Save(PassStatusParameter parameters, IObjectStorageWriter writer)
            {
                writer.WriteParameter(
                    "PassStatus", "Value", parameters.PassStatus);
            }
        }
    }
}
