namespace Dalledor.Http.Content
{
	using System;

	/// <summary>
	/// Content compression mode.
	/// </summary>
	public enum ContentCompression
	{
		/// <summary>
		/// Compression is disabled.
		/// </summary>
		Disabled = 0,
		/// <summary>
		/// Compression is enabled.
		/// </summary>
		Enabled = 1,
		/// <summary>
		/// Default compression mode.
		/// </summary>
		Default = Int32.MinValue,
	}
}
