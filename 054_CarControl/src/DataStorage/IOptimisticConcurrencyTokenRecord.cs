/*
 * A named Guid token, with both name and value settable.
 */
using System;

namespace CarControl.DataStorage
{
    public interface IOptimisticConcurrencyTokenRecord
    {
        string Name { get; set; }

        Guid Value { get; set; }
    }
}
