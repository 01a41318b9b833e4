/*
 * A modifier changes an interim decision and takes argument updates, and a named factory creates
 * modifier instances.
 */
namespace Recar2.Algorithms.Modifiers
{
    public interface IModifierDecision
    {
        void Modify(InterimDecision interim);
        void Update(IModifierArgs args);
    }

    public interface IModifierDecisionFactory
    {
        string Name { get; }
        IModifierDecision Create();
    }
}
