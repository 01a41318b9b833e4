/*
 * Selects data directory references in one of two ways. The first constructor takes optional
 * criteria and include flags; the second takes a lambda and compiles it into Predicate. Each
 * constructor sets only its own properties, so the other group keeps its default values.
 */
using Dalledor;
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryReferencesFilter : IFilter, IFilter<IDataDirectoryReference>
    {
        [CanBeNull]
        public long? Id { get; }

        [CanBeNull]
        public string Name { get; }

        /// <summary>
        /// Unlike the other criteria, Permissions has a public setter and can change after
        /// construction.
        /// </summary>
        public Permissions? Permissions { get; set; }

        public long? DataDirectoryId { get; }

        public long[] ExtraFieldIds { get; }

        public long[] DataDirectoryFields { get; }

        public bool IncludeDataDirectory { get; }

        public bool IncludeDataDirectoryFields { get; }

        #region Constructor and Properties

        /// <summary>
        /// The two arrays are stored by reference. Later changes to the passed arrays show through
        /// ExtraFieldIds and DataDirectoryFields.
        /// </summary>
        public DataDirectoryReferencesFilter(long? id = null, string name = null, Permissions? permissions = null,
            long? dataDirectoryId = null, long[] extraFieldIds = null, long[] dataDirectoryFields = null,
            bool includeDataDirectory = false, bool includeDataDirectoryFields = false)
        {
            Id = id;
            Name = name;
            Permissions = permissions;
            DataDirectoryId = dataDirectoryId;
            ExtraFieldIds = extraFieldIds;
            DataDirectoryFields = dataDirectoryFields;
            IncludeDataDirectory = includeDataDirectory;
            IncludeDataDirectoryFields = includeDataDirectoryFields;
        }

        #endregion

        #region Additional constructor and properties for composite filters

        /// <summary>
        /// There is no null check here, so a null expression throws NullReferenceException when
        /// Compile is called.
        /// </summary>
        public DataDirectoryReferencesFilter(Expression<Func<IDataDirectoryReference, bool>> expression)
        {
            Expression = expression;
            Predicate = expression.Compile();
        }

        public Func<IDataDirectoryReference, bool> Predicate { get; }

        public Expression<Func<IDataDirectoryReference, bool>> Expression { get; }

        #endregion
    }
}
