using System;

namespace Dalledor.IPL.UI.Widgets;

/// <summary>
/// Specifies features supported by <see cref="IRegionWidget"/>.
/// </summary>
[Flags]
public enum RegionWidgetFlags
{
  /// <summary>
  /// Indicates that no features are supported.
  /// </summary>
  None = 0b0000000,
  /// <summary>
  /// Indicates that outside the region an optional shading is supported. This means that the shading can be disabled or enabled by the user.
  /// </summary>
  OutsideShading = 0b0000001
}
