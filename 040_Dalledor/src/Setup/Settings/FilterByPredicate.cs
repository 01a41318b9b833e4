/*
 * Turns a caller-supplied predicate into a setting filter. The predicate is checked for null once,
 * in the constructor, and then called as is for each parameter.
 */
using System;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтрует параметры по предикату.
	/// </summary>
	public sealed class FilterByPredicate : ISettingFilter
	{
		public FilterByPredicate(Predicate<INamedParameter> predicate)
		{
			Verify.Argument.IsNotNull(predicate, nameof(predicate));
			_predicate = predicate;
		}
		public bool Filter(INamedParameter setting)
		{
			return _predicate(setting);
		}
		private readonly Predicate<INamedParameter> _predicate;
	}
}
