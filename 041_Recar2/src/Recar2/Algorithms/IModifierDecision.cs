/*
 * Contracts for building a decision from registered modifiers and for listing or checking
 * available modifiers; Update and Build are internal, so they can be reached only inside this
 * assembly.
 */
using System.Collections.Generic;
using Dalledor;

namespace Recar2.Algorithms
{
    public interface IModifierDecisionBuilder
    {
        void RegistrationOfModifier(Modifiers.IModifierDecision modify);

        internal void Update(InterimDecision decision);
        internal Decision Build(string reason);
    }

    public interface IModifierDecisionProvider
    {
        IEnumerable<Modifiers.IModifierDecision> Modifiers { get; }
        bool CheckModifier<T>(T item);
    }
}
