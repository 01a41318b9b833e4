namespace Recar2.Algorithms;

/// <summary>
/// Pairs a motion result with a vehicle result.
/// </summary>
public sealed class DetectResult
{
	/// <summary>
	/// Gets the motion.
	/// </summary>
	/// <value>
	/// The motion.
	/// </value>
	public DetectionResult Motion { get; }

	/// <summary>
	/// Gets the vehicle.
	/// </summary>
	/// <value>
	/// The vehicle.
	/// </value>
	public DetectionResult Vehicle { get; }

	/// <summary>
	/// Initializes a new instance of the <see cref="DetectResult"/> class.
	/// </summary>
	/// <param name="motion">The motion.</param>
	/// <param name="vehicle">The vehicle.</param>
	public DetectResult(DetectionResult motion, DetectionResult vehicle)
	{
		Motion = motion;
		Vehicle = vehicle;
	}

	/// <summary>
	/// Представляет объект с отсутствующим результатом детектирования.
	/// </summary>
	public static DetectResult NoResult = new DetectResult(DetectionResult.NotPresent, DetectionResult.NotPresent);
}
