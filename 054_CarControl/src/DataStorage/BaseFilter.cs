/*
 * Wraps a lambda as a filter. It keeps both the expression tree and a delegate compiled from it
 * once in the constructor. FilterBuilder creates these when it joins expressions.
 */
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    using Dalledor;
    using Dalledor.Verify;

    public class BaseFilter<T> : IFilter<T>
    {
        #region Additional constructor and properties for composite filters

        public BaseFilter(Expression<Func<T, bool>> expression)
        {
            Argument.IsNotNull(expression, nameof(expression));

            Expression = expression;
            // Compiling here means Predicate can be called repeatedly without rebuilding the tree.
            Predicate = expression.Compile();
        }

        public Func<T, bool> Predicate { get; protected set; }

        public Expression<Func<T, bool>> Expression { get; protected set; }

        #endregion
    }
}
