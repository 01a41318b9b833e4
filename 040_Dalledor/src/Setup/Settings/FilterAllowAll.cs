namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтр, разрешающий все параметры.
	/// </summary>
	public sealed class FilterAllowAll : ISettingFilter
	{
		/// <summary>
		/// Shared instance; the filter holds no state.
		/// </summary>
		public static readonly FilterAllowAll Instance = new FilterAllowAll();
		public bool Filter(INamedParameter setting)
		{
			return true;
		}
	}
}
