/*
 * Raises added, modified and removed events whose argument types derive from TokenChangedArgs.
 */
using System;
using System.Threading;

namespace CarControl.Tokens
{
    public interface ITokenTracking<TAdded, TModificated, TRemoved>
    where TAdded : TokenChangedArgs 
    where TModificated : TokenChangedArgs 
    where TRemoved : TokenChangedArgs
    {
        event EventHandler<TAdded> Added;
        event EventHandler<TModificated> Modificated;
        event EventHandler<TRemoved> Removed;
        
        /// <summary>
        /// Can be set, so consumers can choose the SynchronizationContext.
        /// </summary>
        SynchronizationContext SynchronizationContext { get; set; }
    }
}
