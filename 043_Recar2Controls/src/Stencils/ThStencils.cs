/*
 * Describes how plates in the TH stencil family are drawn and registers them by name.
 * ThStencilParameters carries the brushes, feature flags, letter size and ordered character
 * segments that one stencil instance reads. ThStencils.Register hands the builder ten factories,
 * each wrapping a fresh parameter object in BaseThStencilImpl and listing two names for it. Only
 * Segments differs between the registrations, so all ten keep the white background, black
 * foreground and black border set by the parameter constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Verify;
using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils;

internal class ThStencilParameters
{
	public Brush BackgroundBrush { get; set; }
	public Brush ForegroundBrush { get; set; }
	public Brush BorderBrush { get; set; }
	public Color ForegroundColor { get; set; }
	public bool IsRegionLine { get; set; }
	public bool IsFlag { get; set; }
	public bool IsTransit { get; set; }
	public SizeF LetterSize { get; set; }
	/// <summary>
	/// Segments are laid out in list order, and each pairs a count with a pattern character, so {2
	/// 'X', 4 '9'} gives two 'X' slots then four '9' slots, matching the "aa0000" in its stencil
	/// names.
	/// </summary>
	public IReadOnlyList<PlateSegment> Segments { get; set; }

	/// <summary>
	/// Only the three brushes get defaults here; the flags stay false, LetterSize stays empty and
	/// Segments stays null unless an object initializer sets them.
	/// </summary>
	public ThStencilParameters()
	{
		BackgroundBrush = WhiteBackgroundBrush;
		ForegroundBrush = BlackForegroundBrush;
		BorderBrush = BlackBorderBrush;
	}

	/// <summary>
	/// These brushes are single static instances shared by every parameter object that refers to
	/// them.
	/// </summary>
	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
	public static Brush WhiteForegroundBrush { get; } = Brushes.White;
	public static Brush BlackForegroundBrush { get; } = Brushes.Black;
	public static Brush BlackBorderBrush { get; } = Brushes.Black;
	public static Brush PurpleBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(44, 0, 157));
	public static Brush GreenBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(22, 162, 113));
	public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 190, 29));
	public static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(242, 25, 36));

	public static Brush LigthForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 1));
	public static Brush BlackBackgroundBrush { get; } = Brushes.Black;
	public static Brush WhiteBorderBrush { get; } = Brushes.White;
}

internal static class ThStencilResources
{
	/// <summary>
	/// Using lazy load to avoid loading the bitmap immediately
	/// </summary>
	public static Lazy<Bitmap> SvgThFlag { get; } = Utility.LazyLoadBitmap(@"Recar2.Resources.TjFlag.png");
}

internal static class ThStencils
{
	public static void Register(IStencilsRepositoryBuilder builder)
	{
		Argument.IsNotNull(builder, nameof(builder));

		// Each factory lambda builds a new stencil and a new parameter object whenever it is
		// invoked, so instances never share mutable parameters.
		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(2, 'X'), new(4, '9') }
		}), "TH_N01_aa0000",
			"LPR_TH_aa0000");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(2, 'X'), new(3, '9') }
		}), "TH_N02_aa000",
			"LPR_TH_aa000");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(2, 'X'), new(2, '9') }
		}), "TH_N03_aa00",
			"LPR_TH_aa00");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(2, 'X'), new(1, '9') }
		}), "TH_N04_aa0",
			"LPR_TH_aa0");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(1, '9'), new(2, 'X'), new(4, '9') }
		}), "TH_N05_0aa0000",
			"LPR_TH_0aa0000");

		// Single-character segments such as '-' have no counterpart in the names, so "000000" is
		// drawn as two digits, a dash and four digits.
		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(2, '9'), new('-'), new(4, '9') }
		}), "TH_N06_000000",
			"LPR_TH_000000");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(1, '9'), new(2, 'X'), new(3, '9') }
		}), "TH_N07_0aa000",
			"LPR_TH_0aa000");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(1, '9'), new(2, 'X'), new(2, '9') }
		}), "TH_N08_0aa00",
			"LPR_TH_0aa00");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(1, 'X'), new('-'), new(4, '9') }
		}), "TH_N09_a0000",
			"LPR_TH_a0000");

		builder.RegisterStencil(() => new BaseThStencilImpl(new ThStencilParameters
		{
			Segments = new PlateSegment[] { new(1, '9'), new(1, 'X'), new('-'), new(4, '9') }
		}), "TH_N10_0a0000",
			"LPR_TH_0a0000");

	}
}
