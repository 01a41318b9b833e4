/*
 * Builds a filter one expression at a time. The first Create wraps its expression alone. Each
 * later call joins the new expression to the cached one with AndAlso or OrElse and caches the
 * result. Reset clears the cache so the next call starts a new chain. All calls on one instance
 * share this cache, so call order fixes the shape of the combined expression.
 */
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    using Dalledor;
    using Dalledor.Verify;

    public sealed class FilterBuilder<T> : IFilterBuilder<T>
    {
        /// <summary>
        /// Holds the filter built so far. It is null before the first Create and after Reset.
        /// </summary>
        private IFilter<T> _cacheFilter;

        public IFilter<T> Create(Expression<Func<T, bool>> expression)
        {
            return Create(expression, LogicalOperatorType.And);
        }

        public IFilter<T> Create(Expression<Func<T, bool>> expression, LogicalOperatorType operatorType)
        {
            // On the first call the operator type is ignored, because there is nothing yet to
            // join.
            if (_cacheFilter == null)
            {
                _cacheFilter = new BaseFilter<T>(expression);
                return _cacheFilter;
            }

            var cacheExpression = _cacheFilter.Expression;

            BinaryExpression body;
            // The new lambda has its own parameter object, so its body is rewritten to use the
            // cached lambda's parameter. Without this, the joined body would refer to a parameter
            // the final lambda does not declare, and compiling it would fail.
            var expressionBody = new ParameterRebinder(expression.Parameters[0], cacheExpression.Parameters[0]).Visit(expression.Body);
            // The cached body is always the left operand. For example, Create(a), then Create(b,
            // Or), then Create(c) yields (a || b) && c.
            if (operatorType == LogicalOperatorType.Or) body = Expression.OrElse(cacheExpression.Body, expressionBody);
            else body = Expression.AndAlso(cacheExpression.Body, expressionBody);

            var bodyExpression = Expression.Lambda<Func<T, bool>>(body, cacheExpression.Parameters);

            _cacheFilter = new BaseFilter<T>(bodyExpression);
            return _cacheFilter;
        }

        public void Reset()
        {
            _cacheFilter = null;
        }

        /// <summary>
        /// Replaces each use of one parameter with another and leaves every other node as it is.
        /// </summary>
        private sealed class ParameterRebinder : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterRebinder(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}
