/*
 * List filter by category, where a parameter matches an entry only if its Category is the very
 * same SettingCategory instance, not just an equal one.
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтрует параметры по категориям.
	/// </summary>
	public sealed class FilterByCategory : FilterByLists<SettingCategory>
	{
		public FilterByCategory(IEnumerable<SettingCategory> allowed, IEnumerable<SettingCategory> removed, bool allowUnmatched) : 
			base(allowed, removed, allowUnmatched)
		{

		}
		protected override bool Fits(INamedParameter setting, SettingCategory value)
		{
			return ReferenceEquals(setting.Category, value);
		}
	}
}
