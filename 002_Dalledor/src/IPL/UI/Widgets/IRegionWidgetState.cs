namespace Dalledor.IPL.UI.Widgets;

/// <summary>
/// Manages the state of region given by <see cref="IRegionWidget"/>. The user may specify an alternative definition of the state while implementing this interface.
/// </summary>
public interface IRegionWidgetState
{
  /// <summary>
  /// Attempts to restore the state of the region (i.e. restore the region to its previous position).
  /// </summary>
  /// <returns>A value indicating whether the region state was restored.</returns>
  /// <remarks>If <see cref="TryRestore"/> returns <see langword="false"/> (that means that the region cannot be restored to its previous position), no action is taken.</remarks>
  bool TryRestore();
}
