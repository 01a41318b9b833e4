namespace Dalledor.Imaging
{
	using System;

	/// <summary>
	/// Which of the image render bounds changed: the source rectangle, the target rectangle, or both.
	/// </summary>
	[Flags]
	public enum ImageRenderBoundsChangedFlags
	{
		None = 0,
		Source = 1,
		Target = 2,
	}
}
