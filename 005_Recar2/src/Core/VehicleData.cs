/*
 * Holds an immutable vehicle type and side copied from a classification result; Undefined is built
 * from the classification's own Undefined result.
 */
using Dalledor;
using Recar2.Algorithms;

namespace Recar2.Core
{
    public sealed class VehicleData
    {
        public VehicleType VehicleType { get; }

        public VehicleSide VehicleSide { get; }


        public VehicleData(VehicleTypeClassificationResult classificationResult)
        {
            VehicleType = classificationResult.VehicleType;
            VehicleSide = classificationResult.VehicleSide;
        }

        public static VehicleData Undefined = new VehicleData(VehicleTypeClassificationResult.Undefined);
    }
}
