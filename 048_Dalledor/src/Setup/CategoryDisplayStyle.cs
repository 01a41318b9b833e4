namespace Dalledor.Setup
{
	/// <summary>
	/// How setting categories are laid out on the setup page.
	/// </summary>
	public enum CategoryDisplayStyle
	{
		/// <summary>
		/// Category is displayed as series of <see cref="System.Windows.Forms.GroupBox"/>es.
		/// </summary>
		GroupBoxes,
		/// <summary>
		/// Category is displayed as a series of <see cref="System.Windows.Forms.TabPage"/>s.
		/// </summary>
		Tabs
	}
}
