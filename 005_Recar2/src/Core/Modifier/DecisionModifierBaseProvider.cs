/*
 * Registers a single speed measurement modifier factory, built from the process unit's composite
 * configuration and enabled by the protection service's flag, which is read once at construction.
 */
using System.Collections.Generic;
using Recar2.Algorithms;
using Recar2.Algorithms.Modifiers;
using Recar2.Protection;

namespace Recar2.Core.Modifier
{
    public sealed class DecisionModifierBaseProvider : ModifierDecisionProvider
    {
        internal DecisionModifierBaseProvider(IProtectionService protectionService, ProcessUnitConfiguration processUnitConfiguration)
        {
            AddModifierFactories(new Dictionary<IModifierDecisionFactory, bool>() {
                {
                    new SpeedMeasureFactory(processUnitConfiguration.CompositeConfiguration)
                    , protectionService.IsEnabledSpeedMeasure },
            });
        }
    }
}
