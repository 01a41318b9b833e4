using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    using Dalledor;
    using Dalledor.Verify;

    /// <summary>
    /// Accumulates expressions into one cached filter. Each Create extends it until Reset is
    /// called; the builder holds state and is not shared.
    /// </summary>
    public sealed class FilterBuilder<T> : IFilterBuilder<T>
    {
        private IFilter<T> _cacheFilter;

        public IFilter<T> Create(Expression<Func<T, bool>> expression)
        {
            return Create(expression, LogicalOperatorType.And);
        }

        public IFilter<T> Create(Expression<Func<T, bool>> expression, LogicalOperatorType operatorType)
        {
            // The first call ignores operatorType and just stores the expression.
            if (_cacheFilter == null)
            {
                _cacheFilter = new BaseFilter<T>(expression);
                return _cacheFilter;
            }

            var cacheExpression = _cacheFilter.Expression;

            BinaryExpression body;
            // Combines with the short-circuit operators. For example, A then B with Or gives A ||
            // B, and adding C with And gives (A || B) && C.
            if (operatorType == LogicalOperatorType.Or) body = Expression.OrElse(cacheExpression.Body, expression.Body);
            else body = Expression.AndAlso(cacheExpression.Body, expression.Body);

            var bodyExpression = Expression.Lambda<Func<T, bool>>(body, cacheExpression.Parameters);

            // The new expression's own parameter differs from the cached one, so its references
            // are rebound to the cached parameter list.
            var parameterVisitor = new LambdaParameterPeplacer();
            parameterVisitor.ReplacmentParameters.AddRange(cacheExpression.Parameters);
            var newLambdaExpression = (Expression<Func<T, bool>>) parameterVisitor.Visit(bodyExpression);

            _cacheFilter = new BaseFilter<T>(newLambdaExpression);
            return _cacheFilter;
        }

        /// <summary>
        /// Clears the accumulated filter so the next Create starts fresh.
        /// </summary>
        public void Reset()
        {
            _cacheFilter = null;
        }
    }
}
