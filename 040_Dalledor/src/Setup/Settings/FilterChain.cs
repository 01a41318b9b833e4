using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Цепочка фильтров, которые применяются в строго определенном порядке.
	/// <para>Сначала вызывается первый фильтр, если его результат отрицательный, то последующие
	/// фильтры уже не вызываются. Такая цепочка фильтров действует наподобие операции AND.</para>
	/// </summary>
	public sealed class FilterChain : ISettingFilter
	{
		/// <summary>
		/// Создает экземпляр класса без фильтров.
		/// </summary>
		public FilterChain()
		{
			// An empty chain allows every setting.
			_filters = new List<ISettingFilter>();
		}
		/// <summary>
		/// Создает экземпляр класса с заданной начальной цепочкой фильтров.
		/// </summary>
		/// <param name="filters">Начальная цепочка фильтров.</param>
		public FilterChain(params ISettingFilter[] filters)
		{
			_filters = new List<ISettingFilter>(filters);
		}
		public void AddFilter(ISettingFilter filter)
		{
			Verify.Argument.IsNotNull(filter, nameof(filter));

			_filters.Add(filter);
		}
		public bool Filter(INamedParameter setting)
		{
			var ok = false;
			// Stops at the first filter that rejects, so later filters are not called.
			foreach (var cur in _filters)
				if (!cur.Filter(setting))
				{
					ok = true;
					break;
				}
			return !ok;
		}
		private readonly List<ISettingFilter> _filters;
	}
}
