/*
 * A single optional name criterion for history groups of vehicle databases, null by default.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabasesHistoryGroupsFilter
    {
        /// <summary>
        /// Название объекта инфраструктуры.
        /// </summary>
        [CanBeNull]
        public string Name { get; }

        public VehicleDatabasesHistoryGroupsFilter(string name = null)
        {
            Name = name;
        }
    }
}
