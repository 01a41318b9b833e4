/*
 * Registers the decision parameters under the configuration name DecisionMaking, taking both the
 * serializer and the default values from the same VideoChannelMode preset.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public class DecisionPhaseConfiguration : SerializableConfiguration<DecisionAlgParameters>
    {
        public DecisionPhaseConfiguration(VideoChannelMode defaultsPreset)
            : base(new ConfigurationName("DecisionMaking"),
                DecisionAlgParameters.GetSerializer(defaultsPreset),
                DecisionAlgParameters.GetDefaults(defaultsPreset))
        {
        }
    }
}
