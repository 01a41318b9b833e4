using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public interface IFilter<T>
    {
        Func<T, bool> Predicate { get; }
        /// <summary>
        /// Expression can be translated into a query, while Predicate runs in memory.
        /// </summary>
        Expression<Func<T, bool>> Expression { get; }
    }
}
