/*
 * Carries parking place counts as total, used and free, plus an optional second set of counts for
 * allocated places, each wrapped in a nested info object. The constructor that is used decides
 * whether the allocated set exists.
 */
namespace CarControl.DataStorage
{
    public sealed class CountParkingPlacesResult
    {
        public sealed class ParkingPlacesInfo
        {
            public int TotalPlaces { get; }
            public int UsedPlaces { get; }
            public int FreePlaces { get; }

            /// <summary>
            /// Only code in this assembly can create an info object, and the three numbers are
            /// stored exactly as given, with no check that free equals total minus used.
            /// </summary>
            internal ParkingPlacesInfo(int totalPlaces, int usedPlaces, int freePlaces)
            {
                this.TotalPlaces = totalPlaces;
                this.UsedPlaces = usedPlaces;
                this.FreePlaces = freePlaces;
            }
        }

        [Dalledor.NotNull]
        public ParkingPlacesInfo ParkingPlaces { get; }

        [Dalledor.CanBeNull]
        public ParkingPlacesInfo AllocatedParkingPlaces { get; }

        public CountParkingPlacesResult(int totalPlaces, int usedPlaces, int freePlaces, int allocatedPlaces, int usedAllocatedPlaces, int freeAllocatedPlaces)
        {
            this.ParkingPlaces = new ParkingPlacesInfo(totalPlaces, usedPlaces, freePlaces);
            // The six-argument constructor always fills both sets, so AllocatedParkingPlaces is
            // non-null here even when all three allocated counts are 0.
            this.AllocatedParkingPlaces = new ParkingPlacesInfo(allocatedPlaces, usedAllocatedPlaces, freeAllocatedPlaces);
        }

        /// <summary>
        /// The three-argument constructor leaves AllocatedParkingPlaces null, so readers must check
        /// for null before using it.
        /// </summary>
        public CountParkingPlacesResult(int totalPlaces, int usedPlaces, int freePlaces)
        {
            this.ParkingPlaces = new ParkingPlacesInfo(totalPlaces, usedPlaces, freePlaces);
        }
    }
}
