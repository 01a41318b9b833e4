/*
 * Groups the instances of one named vehicle database, treating the first element of the list as
 * the current one.
 */
using System.Collections.Generic;
using System.Linq;
using CarControl.Framework;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabaseHistoryGroup
    {
        /// <summary>
        /// Name must contain non-whitespace text and the list at least one element, otherwise
        /// Verify throws; CurrentVehicleDatabase is fixed at construction.
        /// </summary>
        public VehicleDatabaseHistoryGroup(string name, IReadOnlyList<IVehicleDatabaseInstance> vehicleDatabaseInstances)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, "name");
            Verify.Argument.IsNotNull(vehicleDatabaseInstances, nameof(vehicleDatabaseInstances));
            Verify.Argument.IsTrue(vehicleDatabaseInstances.Count > 0, nameof(vehicleDatabaseInstances));

            Name = name;
            VehicleDatabaseInstances = vehicleDatabaseInstances;
            CurrentVehicleDatabase = vehicleDatabaseInstances.First();
        }

        public string Name { get; }

        /// <summary>
        /// Example: current instance named Staff in group main gives "Staff (main)", which ToString
        /// also returns.
        /// </summary>
        public string DisplayName => CurrentVehicleDatabase.DisplayName + " (" + Name + ")";

        public IReadOnlyList<IVehicleDatabaseInstance> VehicleDatabaseInstances { get; }

        public IVehicleDatabaseInstance CurrentVehicleDatabase { get; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
