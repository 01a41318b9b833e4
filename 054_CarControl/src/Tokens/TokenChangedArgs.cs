/*
 * Event data naming the changed token; subclasses may override or reset the value.
 */
using System;

namespace CarControl.Tokens
{
    public class TokenChangedArgs : EventArgs
    {
        public virtual OptimisticToken Token { get; protected set; }

        public TokenChangedArgs(OptimisticToken token)
        {
            Token = token;
        }
    }
}
