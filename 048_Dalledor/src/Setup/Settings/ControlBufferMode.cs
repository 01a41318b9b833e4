namespace Dalledor.Setup.Settings;

/// <summary>
/// Per-control override of the application-wide double-buffering mode.
/// </summary>
public enum ControlBufferMode
{
	/// <summary>Use the global double buffering mode.</summary>
	Inherit,

	/// <summary>Force buffered rendering.</summary>
	ForceBuffered,

	/// <summary>Rendering will not be buffered, even in case of enabled application-wide flag.</summary>
	ForceImmediate
}
