using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Конфигурация алгоритма распознавания.
	/// </summary>
	internal sealed class DecisionPhaseConfiguration : SerializableConfiguration<DecisionAlgParameters>
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public DecisionPhaseConfiguration(VideoChannelMode defaultsPreset)
			: base(new ConfigurationName("DecisionMaking"), DecisionAlgParameters.GetSerializer(defaultsPreset), DecisionAlgParameters.GetDefaults(defaultsPreset))
		{
		}
	}
}
