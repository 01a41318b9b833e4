using System.Collections.Generic;

using Dalledor;
using CarControl.Tokens;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Данные для фильтрации записей в базе данных о транспортных средствах.
    /// </summary>
    public sealed class VehicleDataRecordFilter
    {
        #region Ctor

        /// <summary>
        /// Data for filtering records in vehicular database.
        /// </summary>
        /// <param name="databaseId">Specified database Id.</param>
        /// <param name="recordId">Record Id.</param>
        /// <param name="plate">Record plate.</param>
        /// <param name="searchQuery">Search query.</param>
        /// <param name="matchWholeWord">Indicates whether to search for entire words or words substrings.</param>
        /// <param name="fetchDatabase">Indicates whether reference record or not.</param>
        /// <param name="fetchFieldValues">Fetch field values.</param>
        /// <param name="fetchFieldsForValues">Fetch fields for values.</param>
        /// <param name="fetchPass">Fetch pass.</param>
        /// <param name="fetchVehicleType">Fetch vehicle type.</param>
        /// <param name="passStatus">Filter by pass status.</param>
        /// <param name="vehicleTypeFilter">Vehicle type filter.</param>
        /// <param name="passIsValid">Indicates whether filter by pass status valid or not.</param>
        /// <param name="plates">List of plates to search.</param>
        public VehicleDataRecordFilter(
            long? databaseId = null,
            long? recordId = null,
            string plate = null,
            string searchQuery = null,
            bool matchWholeWord = true,
            bool fetchDatabase = true,
            bool fetchFieldValues = true,
            bool fetchFieldsForValues = false,
            bool fetchPass = true,
            bool fetchVehicleType = true,
            PassStatus? passStatus = null,
            VehicleTypeForRecordsFilter vehicleTypeFilter = null,
            bool passIsValid = false,
            IReadOnlyList<string> plates = null)
        {
            // Every criterion defaults to null, which means "do not filter by this"; with all of
            // them null the filter matches every record.
            DatabaseId = databaseId;
            RecordId = recordId;
            Plate = plate;
            SearchQuery = searchQuery;
            // MatchWholeWord defaults to true, so SearchQuery matches whole words unless the
            // caller asks for substrings.
            MatchWholeWord = matchWholeWord;
            // The Fetch flags only control which related data is loaded, not which records match;
            // all default to true except FetchFieldsForValues.
            FetchDatabase = fetchDatabase;
            FetchFieldValues = fetchFieldValues;
            FetchFieldsForValues = fetchFieldsForValues;
            FetchPass = fetchPass;
            FetchVehicleType = fetchVehicleType;
            PassStatus = passStatus;
            VehicleTypeFilter = vehicleTypeFilter;
            // PassIsValid defaults to false, so pass validity is not checked unless requested.
            PassIsValid = passIsValid;
            // Plates is kept as given, not copied, so changes the caller makes to that list later
            // are seen by this filter.
            Plates = plates;
        }

        #endregion

        #region Properties

        public long? DatabaseId { get; }
        public long? RecordId { get; }
        public string Plate { get; }
        public VehicleTypeForRecordsFilter VehicleTypeFilter { get; }
        public bool MatchWholeWord { get; }
        public string SearchQuery { get; }
        public bool FetchDatabase { get; }
        public bool FetchFieldValues { get; }
        public bool FetchFieldsForValues { get; }
        public bool FetchPass { get; }
        public bool FetchVehicleType { get; }
        public PassStatus? PassStatus { get; }
        public bool PassIsValid { get; }
        public IReadOnlyList<string> Plates { get; }

        #endregion
    }
}
