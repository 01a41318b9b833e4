using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public interface IFilterBuilder<T>
    {
        /// <summary>
        /// Wraps the expression; the filter keeps it and a compiled predicate.
        /// </summary>
        IFilter<T> Create(Expression<Func<T, bool>> expression);
    }
}
