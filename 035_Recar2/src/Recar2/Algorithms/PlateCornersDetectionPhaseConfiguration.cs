using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Конфигурация.
	/// </summary>
	internal sealed class PlateCornersDetectionPhaseConfiguration : SerializableConfiguration<PlateCornersDetectorParameters>
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public PlateCornersDetectionPhaseConfiguration()
			: base(new ConfigurationName("PlateCornersDetector"), PlateCornersDetectorParameters.Serializer, PlateCornersDetectorParameters.Defaults)
		{ }
	}
}
