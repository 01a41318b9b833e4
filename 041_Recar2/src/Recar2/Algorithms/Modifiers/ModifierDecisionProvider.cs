/*
 * Keeps modifier factories, each paired with an enabled flag, and turns the enabled ones into
 * modifier instances. Derived providers register factories from their constructors through
 * AddModifierFactories. The Modifiers property then creates modifiers on demand, and CheckModifier
 * compares a value's text with the factory names.
 */
using System;
using System.Collections.Generic;

namespace Recar2.Algorithms.Modifiers
{
    /// <summary>
    /// provides a list of modifiers
    /// </summary>
    public class ModifierDecisionProvider : IModifierDecisionProvider
    {
        public ModifierDecisionProvider()
        {
            _factories = new Dictionary<IModifierDecisionFactory, Boolean>();
        }

        protected void AddModifierFactories(Dictionary<IModifierDecisionFactory, Boolean> modifierDecisionsFactory)
        {
            if (modifierDecisionsFactory != null)
            {
                foreach (var item in modifierDecisionsFactory)
                {
                    // When a factory is already registered, the earlier entry and its flag are
                    // kept.
                    if (!_factories.ContainsKey(item.Key))
                    {
                        _factories.Add(item.Key, item.Value);
                    }
                }
            }
        }

        public IEnumerable<IModifierDecision> Modifiers
        {
            get
            {
                foreach (var item in _factories)
                {
                    if (item.Value)
                    {
                        // The iterator is lazy, so every enumeration calls Create again and yields
                        // new instances.
                        yield return item.Key.Create();
                    }
                }
            }
        }

        public bool CheckModifier<T>(T item)
        {
            foreach (var f in _factories)
            {
                // The enabled flag is not checked here, so disabled factories also match.
                if (f.Key.Name == item.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        private Dictionary<IModifierDecisionFactory, bool> _factories;
    }
}
