/*
 * Stores named Guid tokens for optimistic concurrency; TryUpdateToken sets the named token to a
 * new Guid and reports through a bool whether the update took place.
 */
using System;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IOptimisticConcurrencyTokenRepository :
        IModifiableRepository<IOptimisticConcurrencyTokenRecord, OptimisticConcurrencyTokenFilter,
            Order<OptimisticConcurrencyTokenEntryField>, OptimisticConcurrencyTokenData, OptimisticConcurrencyModification>
    {
        bool TryUpdateToken(string tokenName, Guid newValue);

        Task<bool> TryUpdateTokenAsync(string tokenName, Guid newValue);
    }
}
