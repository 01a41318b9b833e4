namespace Dalledor.Http
{
	/// <summary>
	/// Request filter pipeline result.
	/// </summary>
	public enum FilterResult
	{
		/// <summary>
		/// Continue processing.
		/// </summary>
		Continue,
		/// <summary>
		/// Stop processing.
		/// </summary>
		Stop,
	}
}
