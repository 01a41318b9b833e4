using System.Collections.Generic;

namespace Recar2.Algorithms.Modifiers
{
    /// <summary>
    /// speed modifier provider includes a modifiers list for speed measurement
    /// </summary>
    public sealed class ModifierDecisionSpeedProvider : ModifierDecisionProvider
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ModifierDecisionSpeedProvider(CompositeConfiguration configurations)
        {
          
            // The speed factory is registered as enabled.
            AddModifierFactories(new Dictionary<IModifierDecisionFactory, bool>()
            {
                {new SpeedMeasureFactory(configurations), true}
            });
        }
    }
}
