using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides helper methid to convert an expression of <see cref="Func{t,bool}"/> lambda with one query context to
    /// another.
    /// </summary>
    public static class FilterConverter
    {
        /// <summary>
        /// Replaced an exprestion that uses filter as a type argument by anothe expression that uses another, equivalent
        /// filter type.
        /// </summary>
        /// <typeparam name="TSource">Type of the original filter.</typeparam>
        /// <typeparam name="TTarget">Type of resulting filter.</typeparam>
        /// <param name="expression">An expression with arguments of the type <typeparamref name="TSource"/>.</param>
        /// <returns>An expression with analogues expression with query arguemnt of the type <typeparamref name="TTarget"/>.</returns>
        [NotNull]
        public static Expression<Func<TTarget, bool>> Convert<TSource, TTarget>([NotNull] Expression<Func<TSource, bool>> expression)
        {
            // The dictionary handed to the converter has a single entry, from TSource to TTarget.
            // The cast on return throws InvalidCastException if the visitor yields anything other
            // than an Expression<Func<TTarget, bool>>.
            Verify.Argument.IsNotNull(expression, nameof(expression));

            LambdaConverter conversion = new LambdaConverter()
            {
                TypeTransformation = { [typeof(TSource)] = typeof(TTarget) }
            };

            return (Expression<Func<TTarget, bool>>)conversion.Visit(expression);
        }

        /// <summary>
        /// Replaced an exprestion that uses filter as a type argument by anothe expression that uses another, equivalent
        /// filter type.
        /// </summary>
        /// <typeparam name="TSource">Type of the original filter.</typeparam>
        /// <typeparam name="TTarget">Type of resulting filter.</typeparam>
        /// <param name="expression">An expression with arguments of the type <typeparamref name="TSource"/>.</param>
        /// <returns>An expression with analogues expression with query arguemnt of the type <typeparamref name="TTarget"/>.</returns>
        /// <param name="childsMap">Mapping definition form target to source types, these mapping apply
        /// only for a distinct part of an original expression.</param>
        [NotNull]
        public static Expression<Func<TTarget, bool>> Convert<TSource, TTarget>([NotNull] Expression<Func<TSource, bool>> expression, [NotNull] Dictionary<Type, Type> childsMap)
        {
            Verify.Argument.IsNotNull(expression, nameof(expression));
            Verify.Argument.IsNotNull(childsMap, nameof(childsMap));

            // This adds to the caller's dictionary, so the caller sees the new entry after the
            // call. An entry the caller already gave for TSource is kept as it is.
            if (childsMap.ContainsKey(typeof(TSource)) == false)
                childsMap.Add(typeof(TSource), typeof(TTarget));

            // The caller's dictionary is passed as it is, together with any extra type mappings it
            // holds.
            LambdaConverter conversion = new LambdaConverter()
            {
                TypeTransformation = childsMap
            };

            return (Expression<Func<TTarget, bool>>)conversion.Visit(expression);
        }
    }
}
