/*
 * Keeps modifier decision factories, each paired with an enabled flag. Modifiers lazily creates a
 * fresh decision from every enabled factory on each enumeration, and CheckModifier reports a
 * factory's flag by matching its Name against an item's text.
 */
using System.Collections.Generic;
using Recar2.Algorithms;
using Recar2.Algorithms.Modifiers;
using Recar2.Protection;

namespace Recar2.Core.Modifier
{
    public class ModifierDecisionProvider : IModifierDecisionProvider
    {
        /// <summary>
        /// Key is the factory, value whether it is enabled.
        /// </summary>
        private Dictionary<IModifierDecisionFactory, bool> _factories;
        public IEnumerable<IModifierDecision> Modifiers
        {
            get
            {
                foreach (var item in _factories)
                {
                    if (!item.Value)
                        continue;

                    var modifierDecision = item.Key.Create();
                    yield return modifierDecision;
                }
            }
        }

        /// <summary>
        /// Returns the flag of the first factory whose Name equals item.ToString(), or false when
        /// none matches.
        /// </summary>
        public bool CheckModifier<T>(T item)
        {
            foreach (var modifierSetting in _factories)
            {
                if (modifierSetting.Key.Name == item.ToString())
                {
                    return modifierSetting.Value;
                }
            }
            return false;
        }

        public ModifierDecisionProvider()
        {
            _factories = new Dictionary<IModifierDecisionFactory, bool>();
        }

        /// <summary>
        /// Null input is ignored, and a factory already present keeps its first flag.
        /// </summary>
        protected void AddModifierFactories(Dictionary<IModifierDecisionFactory, bool> modifierDecisionsFactory)
        {
            if (modifierDecisionsFactory != null)
                foreach (var item in modifierDecisionsFactory)
                {
                    if (!_factories.ContainsKey(item.Key))
                        _factories.Add(item.Key, item.Value);
                }
        }
    }
}
