/*
 * Carries parking space amounts as doubles (total, used and free), plus an optional set for
 * allocated space. It mirrors the place-count result, but measures space instead of counting
 * places.
 */
namespace CarControl.DataStorage
{
    public sealed class CountParkingSpaceResult
    {
        public sealed class ParkingSpaceInfo
        {
            public double TotalSpace { get; }
            public double UsedSpace { get; }
            public double FreeSpace { get; }

            /// <summary>
            /// The values are stored as passed, with no check on sign or on whether they add up.
            /// </summary>
            internal ParkingSpaceInfo(double totalSpace, double usedSpace, double freeSpace)
            {
                TotalSpace = totalSpace;
                UsedSpace = usedSpace;
                FreeSpace = freeSpace;
            }
        }

        [Dalledor.NotNull]
        public ParkingSpaceInfo ParkingSpace { get; }

        [Dalledor.CanBeNull]
        public ParkingSpaceInfo AllocatedParkingSpace { get; }

        /// <summary>
        /// Passing the allocated values always creates AllocatedParkingSpace, even if they are all
        /// zero.
        /// </summary>
        public CountParkingSpaceResult(double totalSpace, double usedSpace, double freeSpace, double allocatedSpace, double usedAllocatedSpace, double freeAllocatedSpace)
        {
            this.ParkingSpace = new ParkingSpaceInfo(totalSpace, usedSpace, freeSpace);
            this.AllocatedParkingSpace = new ParkingSpaceInfo(allocatedSpace, usedAllocatedSpace, freeAllocatedSpace);
        }

        /// <summary>
        /// This overload leaves AllocatedParkingSpace null, which marks that no allocated figures
        /// were supplied.
        /// </summary>
        public CountParkingSpaceResult(double totalSpace, double usedSpace, double freeSpace)
        {
            this.ParkingSpace = new ParkingSpaceInfo(totalSpace, usedSpace, freeSpace);
        }
    }
}
