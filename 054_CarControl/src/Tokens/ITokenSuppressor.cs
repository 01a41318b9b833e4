/*
 * Marks token values as suppressed per token name and checks them.
 */
using System;

namespace CarControl.Tokens
{
    public interface ITokenSuppressor
    {
        void Suppress(string tokenName, Guid tokenValue);
        bool IsSuppressed(string tokenName, Guid tokenValue);
    }
}
