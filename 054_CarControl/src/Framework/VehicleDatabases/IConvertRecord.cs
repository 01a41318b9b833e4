/*
 * A record being converted, with a settable plate, read-only values, a vehicle type name and a
 * method returning the record values.
 */
using System.Collections.Generic;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IConvertRecord
    {
        string Plate { get; set; }

        IReadOnlyList<string> Values { get; }

        string VehicleTypeName { get; }

        IReadOnlyList<string> GetRecordValues();
    }
}
