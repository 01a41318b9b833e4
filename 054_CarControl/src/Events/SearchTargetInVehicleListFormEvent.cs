using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Events;

namespace CarControl.Events
{
    /// <summary>
    /// Occurs when command to search plate or other info in VehicleRegistraionLogForm 
    /// </summary>
    public sealed class SearchTargetInVehicleListFormEvent : EventBase<SearchTargetInVehicleListFormEventArgs>
    {
    }

    /// <summary>
    /// Represents the event data sent to the submiting new plate or other info.
    /// </summary>
    public sealed class SearchTargetInVehicleListFormEventArgs : EventArgs
    {
        /// <summary>
        /// Holds several search values at once. The list may be empty but never null.
        /// </summary>
        [NotNull]
        public IReadOnlyList<string> Target { get; }

        [NotNull]
        public string VehicleDatabaseName { get; }

        public SearchTargetType SearchTargetType { get; }

        /// <summary>
        /// The search type defaults to Plate, so callers that pass only targets search by plate
        /// number.
        /// </summary>
        public SearchTargetInVehicleListFormEventArgs(IReadOnlyList<string> targets, string vehicleDatabaseName,
            SearchTargetType searchTargetType = SearchTargetType.Plate)
        {
            Verify.Argument.IsNotNull(targets, nameof(targets));
            // Whitespace-only names are rejected as well as null, because a database must be named
            // for the search to target it.
            Verify.Argument.IsNeitherNullNorWhitespace(vehicleDatabaseName, nameof(vehicleDatabaseName));
            Target = targets;
            VehicleDatabaseName = vehicleDatabaseName;
            SearchTargetType = searchTargetType;
        }
    }
}
