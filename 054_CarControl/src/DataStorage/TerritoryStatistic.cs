/*
 * Holds one territory's movement counts and derives driver, people and free-space figures from
 * them in the constructor. Only the name and the four movement counts are checked, and the derived
 * values are computed once and never change.
 */
using Dalledor;
using System.ComponentModel;

namespace CarControl.DataStorage
{
    public sealed class TerritoryStatistic : IIdentifiable<long>
    {
        /// <summary>
        /// Browsable(false) hides Id from property grids and other designer-style views.
        /// </summary>
        [Browsable(false)]
        public long Id { get; }

        [NotNull]
        public string TerritoryName { get; }

        public int EntryWithoutExit { get; }

        public int EntryWithExit { get; }

        public int ExitWithoutEntry { get; }

        public int Undefined { get; }

        public int Drivers { get; }

        public int PassengersCount { get; }

        public int TotalPeopleCount { get; }

        public int PlacesCount { get; }

        public int FreeSpaceCount { get; }

        public int AllocatedSpaceForUserList { get; }

        public TerritoryStatistic(
            long id,
            string territoryName,
            int entryWithoutExit,
            int entryWithExit,
            int exitWithoutEntry,
            int undefined,
            int passengersCount,
            int placesCount,
            int allocatedSpaceForUserList)
        {
            // Only the name and the four movement counts are checked. passengersCount, placesCount
            // and allocatedSpaceForUserList can be any value, including negative ones.
            Verify.Argument.IsNotNull(territoryName, nameof(territoryName));
            Verify.Argument.IsTrue(entryWithoutExit >= 0, nameof(entryWithoutExit));
            Verify.Argument.IsTrue(entryWithExit >= 0, nameof(entryWithExit));
            Verify.Argument.IsTrue(exitWithoutEntry >= 0, nameof(exitWithoutEntry));
            Verify.Argument.IsTrue(undefined >= 0, nameof(undefined));

            Id = id;
            TerritoryName = territoryName;
            EntryWithoutExit = entryWithoutExit;
            EntryWithExit = entryWithExit;
            ExitWithoutEntry = exitWithoutEntry;
            Undefined = undefined;
            PassengersCount = passengersCount;
            PlacesCount = placesCount;
            AllocatedSpaceForUserList = allocatedSpaceForUserList;
            // For example, entryWithoutExit 10, exitWithoutEntry 3, passengersCount 5 and
            // placesCount 50 give Drivers 7, TotalPeopleCount 12 and FreeSpaceCount 40. Drivers
            // goes negative if exitWithoutEntry is larger than entryWithoutExit.
            Drivers = EntryWithoutExit - exitWithoutEntry;
            TotalPeopleCount = PassengersCount + Drivers;
            // FreeSpaceCount is negative when more vehicles are inside without exiting than there
            // are places.
            FreeSpaceCount = PlacesCount - EntryWithoutExit;
        }

        public override string ToString()
        {
            // Only Id, the name and PassengersCount appear in the text, not the other counts.
            return string.Format("Id: {0}, TerritoryName: {1}, PassengersCount: {2}.", Id, TerritoryName, PassengersCount);
        }
    }
}
