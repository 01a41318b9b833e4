using System;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides basic information about the optimistic concurrency token.
    /// </summary>
    public sealed class OptimisticConcurrencyTokenData
    {
        #region Ctor

        /// <summary>
        /// Creates new instance of the <see cref="OptimisticConcurrencyTokenData"/> class.
        /// </summary>
        /// <param name="name">Optimistic concurrency token name in data source.</param>
        /// <param name="value">Optimistic concurrency token value in data source.</param>
        public OptimisticConcurrencyTokenData([NotNull] string name, Guid value)
        {
            // Name must contain a non-whitespace character; Value is not checked, so Guid.Empty is
            // accepted.
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));

            Name = name;
            Value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Optimistic concurrency token name in data source.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Optimistic concurrency token value in data source.
        /// </summary>
        public Guid Value { get; }

        #endregion
    }
}
