/*
 * Holds the two string keys, "TerritroryPlace" and "VehicleDatabase", as compile-time constants.
 */
namespace CarControl.DataStorage
{
    public static class VehicleDatabaseRepsotitoryKeys
    {
        public const string TerritroryPlaceKey = "TerritroryPlace";

        public const string VehicleDatabaseKey = "VehicleDatabase";
    }
}
