namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Represents direction of binding.
	/// </summary>
	public enum BindingDirection
	{
		/// <summary>
		/// Target setting changes when source is changed. In general,
		/// copies values from source to target.
		/// </summary>
		Pull,
		/// <summary>
		/// Source setting changes when target is changed. In general,
		/// copies value from target to source.
		/// </summary>
		Push,
		/// <summary>
		/// Source and target change each other bidirectionally.
		/// </summary>
		Bidirectional
	}
}
