using System;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Optimistic concurrency token filter.
    /// </summary>
    public sealed class OptimisticConcurrencyTokenFilter : IFilter
    {
        /// <summary>
        /// Create new instance of the <see cref="OptimisticConcurrencyTokenFilter"/> class.
        /// </summary>
        /// <param name="name">Optimistic concurrency token name in data source.</param>
        /// <param name="guid">Optimistic concurrency token value in data source.</param>
        public OptimisticConcurrencyTokenFilter(
            string name = null,
            Guid? guid = null)
        {
            // Both criteria are optional; with neither set the filter matches every token.
            Name = name;
            Guid = guid;
        }

        /// <summary>
        /// Optimistic concurrency token name in data source.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Optimistic concurrency token value in data source.
        /// </summary>
        public Guid? Guid { get; }
    }
}
