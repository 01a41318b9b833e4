/*
 * Builds license plate stencils and registers them, each under its own string key, with a stencils
 * repository builder. A parameter object carries three brushes and an ordered list of plate
 * segments. Register adds four factory lambdas, and each one creates new parameters with its own
 * segment list. It passes them to either a single-line or a two-line stencil type.
 */
#nullable enable
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Dalledor;

namespace Recar2.Controls.Stencils;

internal class VnStencilParameters
{
    /// <summary>
    /// Each new instance starts with the shared static brushes (white background, black foreground
    /// and border), and Segments stays null until an initializer sets it.
    /// </summary>
    public VnStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
    }
    
    public Brush BackgroundBrush { get; set; }
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public Brush ForegroundBrush { get; set; }
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public Brush BorderBrush { get; set; }
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
    /// <summary>
    /// The stencil types read this list in order.
    /// </summary>
    public IReadOnlyList<PlateSegment>? Segments { get; set; }
}
    
    
internal static class VnStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder, nameof(builder));
        
        // The factory runs on each call, so every stencil gets a new parameters object and segment
        // array, and changes to one leave the others intact.
        builder.RegisterStencil(() =>
        {
            var parameters = new VnStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, '9'), new PlateSegment(1, 'X'), 
                    new PlateSegment('-'), new PlateSegment(3, '9'), 
                    new PlateSegment('-'), new PlateSegment(2, '9'),
                }
            };
            // Only this registration uses BaseVnStencilImpl; the other three use
            // TwoLinesVnStencil.
            return new BaseVnStencilImpl(parameters);
        }, "VN_N01_00a00000");
        
        builder.RegisterStencil(() =>
        {
            var parameters = new VnStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, '9'), new PlateSegment(1, 'X'), 
                    new PlateSegment(3, '9'), new PlateSegment('-'), new PlateSegment(2, '9')
                }
            };
            return new TwoLinesVnStencil(parameters);
        }, "VN_N02_00a_00000");
        
        builder.RegisterStencil(() =>
        {
            var parameters = new VnStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(1, 'X'), 
                    new PlateSegment(1, '9'), new PlateSegment(4, '9'),
                }
            };
            return new TwoLinesVnStencil(parameters);
        }, "VN_N03_00a0_0000");

        // This list differs from the previous one only at its end: PlateSegment(3, '9'), '-',
        // PlateSegment(2, '9') replace PlateSegment(4, '9').
        builder.RegisterStencil(() =>
        {
            var parameters = new VnStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(1, 'X'), 
                    new PlateSegment(1, '9'), new PlateSegment(3, '9'), 
                    new PlateSegment('-'), new PlateSegment(2, '9')
                }
            };
            return new TwoLinesVnStencil(parameters);
        }, "VN_N04_00a0_00000");
    }
}
