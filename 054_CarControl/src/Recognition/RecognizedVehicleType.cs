/*
 * Vehicle classes from recognition, numbered 0 to 5 explicitly; Unknown is 0.
 */
namespace CarControl.Recognition
{
    public enum RecognizedVehicleType : int
    {
        Unknown = 0,

        Car = 1,

        SUV = 2,

        Bus = 3,

        Micro = 4,

        Truck = 5
    }
}
