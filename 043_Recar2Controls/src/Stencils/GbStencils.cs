using System.Collections.Generic;
using System.Drawing;

using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
  /// <summary>
  /// Describes options for modern GB stencils.
  /// </summary>
  internal class GbStencilParameters
  {
    public GbStencilParameters()
    {
      BackgroundBrush = YellowBackgroundBrush;
      ForegroundBrush = BlackForegroundBrush;
      BorderBrush = BlackBorderBrush;

      // Each stencil that has no flag must set this to false explicitly.
      IsEuFlagPresent = true; // NOTE: It's `true` by default because most stencils use it.
    }

    public bool IsEuFlagPresent { get; set; }

    /// <summary>
    /// The brush to use when painting normal plate background area.
    /// </summary>
    public Brush BackgroundBrush { get; set; }

    /// <summary>
    /// The brush to use when painting the text of the plate.
    /// </summary>
    public Brush ForegroundBrush { get; set; }

    /// <summary>
    /// The brush to use when painting the plate borders and the area between the
    /// white border and the actual colored (background) area.
    /// </summary>
    public Brush BorderBrush { get; set; }

    /// <summary>
    /// The text color.
    /// </summary>
    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Gets or sets an array of <see cref="PlateSegment"/> structures that describes
    /// the sequence of the characters of the plate.
    /// </summary>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// Gets the <see cref="Brush"/> to use for the yellow background.
    /// </summary>
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(245, 185, 1));

    /// <summary>
    /// Gets the <see cref="Brush"/> to use for the yellow border.
    /// </summary>
    public static Brush YellowBorderBrush { get; } = new SolidBrush(Color.FromArgb(245, 185, 1));

    /// <summary>
    /// Gets the <see cref="Brush"/> to use for the black text.
    /// </summary>
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    /// <summary>
    /// Gets the <see cref="Brush"/> to use for the black border.
    /// </summary>
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
  }

  /// <summary>
  /// Registers the seven GB layouts. The segment list and flag setting of each one must equal one
  /// of the combinations recognised in GetCharPositions, or its characters get no positions.
  /// </summary>
  internal static class GbStencils
  {
    /// <summary>
    /// Each registration passes a factory, so a new parameter object and stencil are built on every
    /// call to it.
    /// </summary>
    public static void Register(IStencilsRepositoryBuilder builder)
    {
      Argument.IsNotNull(builder, nameof(builder));

      // Grand Britain - Smallest Dimension:
      // GB_N01
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            Segments = new[]
            {
              new PlateSegment(2, 'X'),
              new PlateSegment(2, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N01_aa00aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N04
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            IsEuFlagPresent = false,

            Segments = new[]
            {
              new PlateSegment(2, 'X'),
              new PlateSegment(2, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N04_aa00aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N03
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            IsEuFlagPresent = false,

            Segments = new[]
            {
              new PlateSegment(1, 'X'),
              new PlateSegment(3, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N03_a000aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N05
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            Segments = new[]
            {
              new PlateSegment(1, 'X'),
              new PlateSegment(3, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N05_a000aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N06
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            Segments = new[]
            {
              new PlateSegment(1, 'X'),
              new PlateSegment(2, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N06_a00aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N07
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            IsEuFlagPresent = false,

            Segments = new[]
            {
              new PlateSegment(1, 'X'),
              new PlateSegment(1, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N07_a0aaa");

      // Grand Britain - Smallest Dimension:
      // GB_N08
      builder.RegisterStencil(() =>
        {
          var p = new GbStencilParameters
          {
            Segments = new[]
            {
              new PlateSegment(1, 'X'),
              new PlateSegment(1, '9'),
              new PlateSegment(3, 'X')
            }
          };

          return new BaseGbStencilImpl(p);
        },
        "GB_N08_a0aaa");
    }
  }
}
