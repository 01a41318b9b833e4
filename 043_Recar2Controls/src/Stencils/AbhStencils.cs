/*
 * Registers two stencils that share one implementation and differ only in the segment layout they
 * get through a fresh parameters object. Each is registered under its own id. The parameters class
 * supplies drawing defaults that callers override with object initializers, and a resource class
 * exposes a lazily loaded flag bitmap.
 */
using System;
using Dalledor;

namespace Recar2.Controls.Stencils
  {
  /// <summary>
  /// Defaults are a white background, black text and border, 12x17 letters and the region line on.
  /// Segments stays null unless it is set.
  /// </summary>
  internal class AbhStencilParameters
    {
    public static System.Drawing.Brush BlackForegroundBrush { get; } = System.Drawing.Brushes.Black;
    public static System.Drawing.Brush WhiteForegroundBrush { get; } = System.Drawing.Brushes.White;

    public System.Drawing.Brush BackgroundBrush { get; set; }
    public System.Drawing.Brush ForegroundBrush { get; set; }
    public System.Drawing.Brush BorderBrush { get; set; }
    public static System.Drawing.Brush BlackBorderBrush { get; } = System.Drawing.Brushes.Black;
    public static System.Drawing.SizeF DefaultSizeLetter { get; } = new System.Drawing.SizeF(12, 17);
    public System.Drawing.Color ForegroundColor { get; set; }
    public bool IsRegionLine { get; set; }
    public System.Drawing.SizeF LetterSize { get; set; }

    public System.Collections.Generic.IReadOnlyList<PlateSegment> Segments { get; set; }

    public AbhStencilParameters()
      {
      BackgroundBrush = WhiteForegroundBrush;
      ForegroundBrush = BlackForegroundBrush;
      BorderBrush = BlackBorderBrush;
      LetterSize = DefaultSizeLetter;
      ForegroundColor = System.Drawing.Color.Black;
      IsRegionLine = true;
      }
    }

  internal static class AbhStencilResources
    {
    public static Lazy<System.Drawing.Bitmap> SvgAbhFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AbhFlag.png");
    }

  internal static class AbhStencils
    {
    public static void Register([NotNull] IStencilsRepositoryBuilder builder)
      {
      Verify.Argument.IsNotNull(builder, nameof(builder));
      // Each factory call builds its own parameters object, so the two stencils never share one.
      // The manager runs the factory only when it first reads the Lazy.
      builder.RegisterStencil(() => new AbhStencilImpl(new AbhStencilParameters()
        {
        Segments = new[]
          {
          new PlateSegment(1, 'X'),
          new PlateSegment(3, '9'),
          new PlateSegment(2, 'X')
          }
        }),
          "ABH_N01_a000aa"
          );
      
      builder.RegisterStencil(() => new AbhStencilImpl(new AbhStencilParameters()
        {
        Segments = new[]
          {
          new PlateSegment(4, '9'),
          new PlateSegment(2, 'X')
          }
        }),
          "ABH_N02_0000aa"
          );
      }
    }
  }
