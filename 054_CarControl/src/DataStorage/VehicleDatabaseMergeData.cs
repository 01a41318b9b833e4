/*
 * Describes merging several vehicle databases into one: the source lists plus the new caption,
 * color, pass template and vehicle type.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabaseMergeData
    {
        public IReadOnlyList<IVehicleDatabase> UserLists { get; }
        public string DisplayName { get; }
        public int Color { get; }
        public IPassTemplate PassTemplate { get; }
        public IVehicleType VehicleType { get; }

        public VehicleDatabaseMergeData(IReadOnlyList<IVehicleDatabase> userListsToMerge, string newDisplayName, int newColor,
            IPassTemplate newPassTemplate = null, IVehicleType newVehicleType = null)
        {
            // The list must be given but may be empty. The caption needs non-whitespace text. The
            // color can be any int, and the template and type may stay null.
            Verify.Argument.IsNotNull(userListsToMerge, nameof(userListsToMerge));
            Verify.Argument.IsNeitherNullNorWhitespace(newDisplayName, nameof(newDisplayName));

            UserLists = userListsToMerge;
            DisplayName = newDisplayName;
            Color = newColor;
            PassTemplate = newPassTemplate;
            VehicleType = newVehicleType;
        }
    }
}
