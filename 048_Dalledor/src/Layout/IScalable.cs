namespace Dalledor.Layout
{
	/// <summary>
	/// Provides an interface for entities that could be dynamically scaled to different dots per inch (dpi)
	/// values.
	/// </summary>
	public interface IScalable<out T>
	{
		/// <summary>
		/// Returns the instance of scaled value.
		/// </summary>
		/// <param name="dpi">Window or display dpi value</param>
		/// <returns>Scaled value</returns>
		T GetValue(int dpi);
	}
}
