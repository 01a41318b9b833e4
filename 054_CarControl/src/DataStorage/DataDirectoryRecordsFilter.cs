/*
 * Selects the records of one data directory. The first constructor adds optional search text and a
 * whole-word switch; the second builds and compiles a lambda that matches DataDirectoryId.
 */
using Dalledor;
using System;
using System.Linq.Expressions;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryRecordsFilter : IFilter, IFilter<IDataDirectoryRecord>
    {
        #region Constructor and Properties

        public long DataDirectoryId { get; }

        [CanBeNull]
        public string SearchQuery { get; }

        public bool MatchWholeWord { get; }

        public DataDirectoryRecordsFilter(long dataDirectoryId, string searchQuery = null, bool matchWholeWord = true)
        {
            DataDirectoryId = dataDirectoryId;
            SearchQuery = searchQuery;
            MatchWholeWord = matchWholeWord;
        }

        #endregion

        #region Additional constructor and properties for composite filters

        /// <summary>
        /// A call with only an id binds here, not to the constructor above, because C# prefers a
        /// candidate that needs no default arguments. In that case SearchQuery is null and
        /// MatchWholeWord is false.
        /// </summary>
        public DataDirectoryRecordsFilter(long dataDirectoryId)
        {
            // The lambda captures the id. For example, 7 gives a predicate that is true only for
            // records whose DataDirectoryId equals 7.
            Expression = directoryRecord => (directoryRecord.DataDirectoryId == dataDirectoryId);
            Predicate = Expression.Compile();
        }

        public Func<IDataDirectoryRecord, bool> Predicate { get; }

        public Expression<Func<IDataDirectoryRecord, bool>> Expression { get; }

        #endregion
    }
}
