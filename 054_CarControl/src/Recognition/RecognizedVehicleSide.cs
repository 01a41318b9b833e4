/*
 * Which side of a vehicle was recognized; Unknown is 0.
 */
namespace CarControl.Recognition
{
    public enum RecognizedVehicleSide : int
    {
        Unknown,

        Front,

        Back
    }
}
