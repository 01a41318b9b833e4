using System;

namespace Dalledor.IPL;

/// <summary>
/// Provides access to the parameters of an image transformation.
/// </summary>
public interface IImageTransformParametersView
{
  /// <summary>
  /// Occurs when the parameters are modified.
  /// </summary>
  event EventHandler? Modified;
}

/// <summary>
/// Provides access to the parameters of an image transformation.
/// </summary>
public interface IImageTransformParametersView<out T> : IImageTransformParametersView
{
  /// <summary>
  /// Gets the parameters currently displayed.
  /// </summary>
  T GetParameters();
}
