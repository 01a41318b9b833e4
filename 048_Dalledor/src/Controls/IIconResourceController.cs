namespace Dalledor.Controls
{
	/// <summary>
	/// Allows attaching IIconResource to various controls
	/// </summary>
	public interface IIconResourceController
	{
		/// <summary>
		/// Settable, so the icon source can be swapped after the control is created.
		/// </summary>
		IIconResource IconResource { get; set; }
	}
}
