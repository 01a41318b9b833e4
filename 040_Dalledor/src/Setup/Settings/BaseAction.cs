using System;
using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Provides a basic action functionality.
	/// </summary>
	public abstract class BaseAction : BaseParameter, IAction, INamedParameter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseAction"/> class.
		/// </summary>
		/// <param name="name">Internal name of the parameter.</param>
		/// <param name="displayName">Friendly name of the parameter.</param>
		/// <param name="category">Category of the parameter.</param>
		/// <param name="advanced">If set to <c>true</c> specifies the parameter is an advanced one.</param>
		protected BaseAction( String name, String displayName, SettingCategory category, Boolean advanced )
			:base( name, displayName, category, advanced )
		{
		}

		#region IAction Members

		/// <summary>
		/// Performs the action.
		/// </summary>
		public abstract void Perform();

		#endregion
	}
}
