namespace Recar2
{
    /// <summary>
    /// Задает варианты алгоритмов детектора ТС
    /// </summary>
    public enum VehicleDetectionType
    {
        /// <summary>
        /// Members are listed without explicit values, so their order sets their numbers.
        /// </summary>
        MotionDetectionStrategy,
        OpenVinoVehicleDetectionStrategy,
        CombineVehicleDetectionStrategy,
    }
}
