using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Конфигурация алгоритма точного позиционирования номера.
	/// </summary>
	internal sealed class LprNetPhaseConfiguration : SerializableConfiguration<PlateRecognizerParameters>
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public LprNetPhaseConfiguration()
			: base(new ConfigurationName("PlateRecognizer"), PlateRecognizerParameters.Serializer, PlateRecognizerParameters.Defaults)
		{
		}
	}

}
