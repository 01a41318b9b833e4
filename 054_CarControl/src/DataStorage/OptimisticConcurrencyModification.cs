using System;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies optimistic concurrency token.
    /// </summary>
    public sealed class OptimisticConcurrencyModification
    {
        /// <summary>
        /// New optimistic concurrency token name.
        /// </summary>
        public string NewName { get; set; }

        /// <summary>
        /// New optimistic concurrency token value.
        /// </summary>
        public Guid? NewGuid { get; set; }
    }
}
