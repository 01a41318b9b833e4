namespace Recar2.Algorithms;

/// <summary>
/// A processing phase of the recognition pipeline (plate localization, recognition, decision...):
/// the common kind IPhaseFactory creates and PPAPhasesContainer keeps by its phase type.
/// </summary>
public interface IPhase
{
}
