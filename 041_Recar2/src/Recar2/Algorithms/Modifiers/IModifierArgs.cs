namespace Recar2.Algorithms.Modifiers
{
    /// <summary>
    /// What a decision modifier is told in IModifierDecision.Update; each modifier reads the kind
    /// of arguments it knows and ignores the rest.
    /// </summary>
    public interface IModifierArgs
    {
    }
}
