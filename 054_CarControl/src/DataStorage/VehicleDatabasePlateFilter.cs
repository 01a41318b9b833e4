using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Filtering by plates in this database.
    /// </summary>
    public sealed class VehicleDatabasePlateFilter : IFilter
    {
        /// <summary>
        /// Filter constructor by plates in this database.
        /// </summary>
        /// <param name="plate">Plate.</param>
        /// <param name="includes">Filter type.</param>
        public VehicleDatabasePlateFilter(string plate = null, bool includes = true)
        {
            // A null plate with Includes true is the default and describes no plate restriction.
            Plate = plate;
            Includes = includes;
        }

        /// <summary>
        /// Plate.
        /// </summary>
        public string Plate { get; }

        /// <summary>
        /// Filter type:
        /// Filter with plate templates(plus empty or minus existing).
        /// </summary>
        public bool Includes { get; }
    }
}
