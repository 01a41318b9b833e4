using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Фильтрует параметры по спискам, определяющим значения, при которых параметры следует разрешить или исключить.
	/// <para>Если параметр подходит под разрешающий список, либо под запрещающий, то он разрешается/исключается. Если же параметр
	/// не подходит под оба списка, то он разрешается/исключается исходя из значения AllowUnmatched.</para>
	/// </summary>
	/// <typeparam name="T">Тип значений, используемых в списке.</typeparam>
	public abstract class FilterByLists<T> : ISettingFilter
	{
		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="allowed">Список разрешенных значений. Если значение null, то создается пустой список.</param>
		/// <param name="removed">Список запрещенных значений. Если значение null, то создается пустой список.</param>
		/// <param name="allowUnmatched">Признак, определяющий, следует ли разрешить параметр,
		/// не подходящий ни под один из списков.</param>
		protected FilterByLists(IEnumerable<T> allowed, IEnumerable<T> removed, bool allowUnmatched)
		{
			// Null lists become empty so Filter can iterate without checks.
			Allowed = allowed ?? new T[] { };
			Removed = removed ?? new T[] { };
			AllowUnmatched = allowUnmatched;
		}
		protected abstract bool Fits(INamedParameter setting, T value);
		public IEnumerable<T> Allowed { get; }
		public IEnumerable<T> Removed { get; }
		public bool AllowUnmatched { get; }
		/// <summary>
		/// Allowed wins over Removed: a value in both lists is allowed.
		/// </summary>
		public virtual bool Filter(INamedParameter setting)
		{
			foreach (var item in Allowed)
				if (Fits(setting, item))
					return true;
			foreach (var item in Removed)
				if (Fits(setting, item))
					return false;
			// Reached only when neither list matched, including when both are empty.
			return AllowUnmatched;
		}
	}
}
