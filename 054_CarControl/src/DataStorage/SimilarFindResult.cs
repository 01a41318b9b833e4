/*
 * Holds the result of a similar-vehicle lookup: the vehicle database where it was found, plus an
 * optional valid pass and optional extra field values keyed by a long id.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class SimilarFindResult
    {
        [NotNull]
        public IVehicleDatabase VehicleDatabase { get; }

        [CanBeNull]
        public IPass ValidPass { get; }

        [CanBeNull]
        public IReadOnlyDictionary<long, string> ExtraFieldValues { get; }

        public SimilarFindResult(
            IVehicleDatabase vehicleDatabase,
            IPass validPass = null,
            IReadOnlyDictionary<long, string> extraFieldValues = null)
        {
            // Only the database is required. The pass and the extra values stay null when they are
            // not supplied.
            Verify.Argument.IsNotNull(vehicleDatabase, nameof(vehicleDatabase));

            this.VehicleDatabase = vehicleDatabase;
            this.ValidPass = validPass;
            this.ExtraFieldValues = extraFieldValues;
        }
    }
}
