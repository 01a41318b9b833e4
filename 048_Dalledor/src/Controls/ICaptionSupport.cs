namespace Dalledor.Controls
{
	/// <summary>
	/// Allows a control to display some text as sign (caption).
	/// </summary>
	public interface ICaptionSupport
	{
		/// <summary>
		/// Gets caption of a control.
		/// </summary>
		string Caption { get; }
	}
}
