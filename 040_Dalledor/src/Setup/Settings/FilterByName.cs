/*
 * List filter by name, where a parameter matches an entry when its Name equals it by
 * case-sensitive ordinal comparison, so "Port" does not match "port".
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтрует параметры по их имени.
	/// </summary>
	public sealed class FilterByName : FilterByLists<string>
	{
		public FilterByName(IEnumerable<string> allowed, IEnumerable<string> removed, bool allowUnmatched) : 
			base(allowed, removed, allowUnmatched)
		{

		}
		protected override bool Fits(INamedParameter setting, string value)
		{
			return setting.Name == value;
		}
	}
}
