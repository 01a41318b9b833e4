/*
 * Immutable bundle of a plate, the same plate without its region, a video channel id and a
 * movement definition. The constructor checks nothing, so either plate string may be null.
 */
namespace CarControl.DataStorage
{
    public class SimilarFindContext
    {
        public string Plate { get; }
        public string PlateWithoutRegion { get; }
        public int VideoChannelId { get; }
        public VehicleMovementDefinition Movement { get; }

        public SimilarFindContext(string plate, string plateWithouthRegion, int videoChannelId,
            VehicleMovementDefinition movement)
        {
            this.Plate = plate;
            this.PlateWithoutRegion = plateWithouthRegion;
            this.VideoChannelId = videoChannelId;
            this.Movement = movement;
        }
    }
}
