using System.Drawing;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Represents parameters for stencil creation.
/// </summary>
internal class DeStencilParameters
{
	#region Static Fields

	/// <summary>
	/// Gets the white brush to be used as background fill.
	/// </summary>
	/// <value>The white background brush.</value>
	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

	/// <summary>
	/// Gets the black brush to be used as foreground fill.
	/// </summary>
	/// <value>The black foreground brush.</value>
	public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

	/// <summary>
	/// Gets the black brush to be used as border fill.
	/// </summary>
	/// <value>The black border brush.</value>
	public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

	#endregion Static Fields

	#region Ctor

	/// <summary>
	/// Initializes a new instance of the <see cref="DeStencilParameters"/> class with default values.
	/// </summary>
	public DeStencilParameters()
	{
		// This is the exact Brushes.White instance that BaseDeStencilImpl replaces with its grey
		// gradient.
		BackgroundBrush = WhiteBackgroundBrush;
		// The foreground and border brushes are separate SolidBrush instances, even though both
		// are black.
		ForegroundBrush = BlackForegroundBrush;
		BorderBrush = BlackBorderBrush;
		// By default the flag is on; callers turn it off through an object initializer.
		IsEuFlagPresent = true;
	}

	#endregion Ctor

	#region Public Properties

	/// <summary>
	/// Gets or sets the background brush.
	/// </summary>
	/// <value>The background brush.</value>
	public Brush BackgroundBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the foreground brush.
	/// </summary>
	/// <value>The foreground brush.</value>
	public Brush ForegroundBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the border brush.
	/// </summary>
	/// <value>The border brush.</value>
	public Brush BorderBrush
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the foreground color.
	/// </summary>
	/// <value>The foreground color.</value>
	public Color ForegroundColor
	{
		get;
		set;
	}

	/// <summary>
	/// Shows if the EU flag is visible.
	/// </summary>
	/// <value><see langword="true"/> if EU flag is visible; otherwise, <see langword="false"/>.</value>
	public bool IsEuFlagPresent
	{
		get;
		set;
	}

	/// <summary>
	/// Gets or sets license segments.
	/// </summary>
	/// <value>License segments.</value>
	public IReadOnlyList<PlateSegment> Segments
	{
		get;
		set;
	}

	#endregion Public Properties
}
