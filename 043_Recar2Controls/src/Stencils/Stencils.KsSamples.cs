/*
 * Holds the settings for this stencil family and registers three ready-made layouts with a stencil
 * repository. Each registration passes a factory, under a string key, that builds fresh
 * parameters, sets colours, decoration flags and segments, and constructs a BaseKsStencilImpl from
 * them.
 */
using System.Collections.Generic;
using System.Drawing;
using Dalledor;

namespace Recar2.Controls.Stencils;

/// <summary>
/// The BaseKsStencilImpl constructor reads this object and copies its brushes, flags and segment
/// list into its own properties.
/// </summary>
internal class KsStencilParameters
{
    /// <summary>
    /// These are the shared System.Drawing Brushes instances; leaving the white default in place by
    /// reference is what makes the stencil switch to its gradient background.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public static Brush BlackBackgroundBrush { get; } = Brushes.Black;

    public static Brush WhiteForegroundBrush { get; } = Brushes.White;

    public bool IsFlagPresent { get; set; }

    public bool IsLeftBlueMargin { get; set; }

    public bool IsVerticalRKS { get; set; }

    public bool IsVerticalYearRight { get; set; }

    public bool IsVerticalYearLeft { get; set; }

    public bool IsHorizontalBlueLines { get; set; }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// The defaults are white background, black text and black border. Segments stays null until
    /// set, and a null list makes Validate return false.
    /// </summary>
    public KsStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
    }
}

internal static class KsStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder, nameof(builder));
        // The four segments (2,'9'), (3,'9'), dash, (2,'X') select GetCharPositions mode 1; this
        // layout draws the left strip and the image on the white default.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new KsStencilParameters();
                parameters.IsFlagPresent = true;
                parameters.IsLeftBlueMargin = true;

                parameters.Segments = new[]
                {
                    new PlateSegment(2, '9'), new PlateSegment(3, '9'), new PlateSegment('-'),
                    new PlateSegment(2, 'X')
                };
                return new BaseKsStencilImpl(parameters);
            },
            "KS_N01_00000aa");
        // Five segments with (2,'9') first and (2,'X') third select mode 2: white text and border
        // on black, plus the vertical letters and the right-hand digit column.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new KsStencilParameters();
                parameters.IsVerticalRKS = true;
                parameters.IsVerticalYearRight = true;
                parameters.BackgroundBrush = KsStencilParameters.BlackBackgroundBrush;
                parameters.ForegroundBrush = KsStencilParameters.WhiteForegroundBrush;
                parameters.BorderBrush = KsStencilParameters.WhiteForegroundBrush;
                parameters.Segments = new[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment('-'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment('-'),
                    new PlateSegment(3, '9')
                };
                return new BaseKsStencilImpl(parameters);
            },
            "KS_N02_00aa000");
        // Starting with (3,'9') selects mode 3 and its narrow glyphs: default colours with the
        // left digit column and two horizontal bars.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new KsStencilParameters();
                parameters.IsVerticalYearLeft = true;
                parameters.IsHorizontalBlueLines = true;

                parameters.Segments = new[]
                {
                    new PlateSegment(3, '9'), new PlateSegment('-'), new PlateSegment(2, 'X'),
                    new PlateSegment('-'), new PlateSegment(3, '9')
                };
                return new BaseKsStencilImpl(parameters);
            },
            "KS_N03_000aa000");
    }
}
