/*
 * Describes which data directories to select, in one of two ways. The first constructor takes
 * optional field criteria; the second takes a lambda and compiles it. Each constructor fills only
 * its own group of properties, so the other group stays null.
 */
using Dalledor;
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoriesFilter : IFilter, IFilter<IDataDirectory>
    {
        [CanBeNull]
        public long? Id { get; }

        [CanBeNull]
        public string Name { get; }

        [CanBeNull]
        public string DisplayName { get; }

        [CanBeNull]
        public int? Order { get; }

        [CanBeNull]
        public KeyFieldWrapper KeyFieldFilter { get; }

        #region Constructor and Properties

        /// <summary>
        /// Every criterion is optional, and a null argument leaves that property null.
        /// </summary>
        public DataDirectoriesFilter(long? id = null, string name = null, string displayName = null,
            int? order = null, KeyFieldWrapper keyFieldFilter = null)
        {
            Id = id;
            Name = name;
            DisplayName = displayName;
            Order = order;
            KeyFieldFilter = keyFieldFilter;
        }

        #endregion

        #region Additional constructor and properties for composite filters

        public DataDirectoriesFilter(Expression<Func<IDataDirectory, bool>> expression)
        {
            Verify.Argument.IsNotNull(expression, nameof(expression));
            Expression = expression;
            // The expression is checked for null before this point, so compiling runs only on a
            // real tree. Predicate then reuses the same delegate for each in-memory check.
            Predicate = Expression.Compile();
        }

        public Func<IDataDirectory, bool> Predicate { get; }

        public Expression<Func<IDataDirectory, bool>> Expression { get; }

        #endregion
    }
}
